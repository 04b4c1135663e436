using UnityEngine;

/// <summary>
/// Sits on each AR mark and follows its TrackableBehaviour: the mark's renderers are shown while
/// it is found and hidden while it is lost.
/// </summary>
public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	private TrackableBehaviour trackableBehaviour;
	private bool lost = true;

	/// <summary>
	/// True until the mark is found and while it is lost.
	/// </summary>
	public bool Lost
	{
		get{return lost;}
	}

	private void Start()
	{
		trackableBehaviour = GetComponent<TrackableBehaviour>();
		if(trackableBehaviour)
		{
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		if(newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED ||
			newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			lost = false;
			setVisible(transform, true);
		}
		else
		{
			lost = true;
			setVisible(transform, false);
		}
	}

	public void setVisible(Transform t, bool visible)
	{
		RenderUtils.setVisible(t, visible);
	}
}
