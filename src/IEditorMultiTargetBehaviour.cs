/// <summary>
/// A dataset-backed trackable behaviour that can be initialised from a MultiTarget.
/// </summary>
public interface IEditorMultiTargetBehaviour: IEditorDataSetTrackableBehaviour
{
    void InitializeMultiTarget(MultiTarget multiTarget);
}
