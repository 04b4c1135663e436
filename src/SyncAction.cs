/// <summary>
/// What a SyncPopup button does: sync again, accept the update or go on without it.
/// </summary>
public enum SyncAction {
	restart,
	update,
	cancelUpdate
}
