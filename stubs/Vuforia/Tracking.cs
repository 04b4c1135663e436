// Stands in for Vuforia (the AR tracking library), which cannot be had here. Only what the app's
// scripts use: the camera feed switch, the trackable status and its event handlers. There is no
// camera and no image recognition: the host (the player program) reports a mark found or lost
// through TrackableBehaviour.SetTracked.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device camera feed and tracker; switched on and off through enabled.
/// </summary>
public class QCARBehaviour : MonoBehaviour
{
}

/// <summary>
/// Receives the status changes of a TrackableBehaviour it registered with.
/// </summary>
public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

/// <summary>
/// One AR mark. Its status starts UNKNOWN and changes when the host reports the mark found or lost.
/// </summary>
public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		UNKNOWN,
		UNDEFINED,
		NOT_FOUND,
		DETECTED,
		TRACKED,
		EXTENDED_TRACKED
	}

	private Status status = Status.UNKNOWN;
	private List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		handlers.Add(handler);
	}

	/// <summary>
	/// Called by the host: the mark is found (TRACKED) or lost (NOT_FOUND). The registered handlers
	/// hear of it only when the status actually changes, as with the tracker.
	/// </summary>
	public void SetTracked(bool found)
	{
		Status previous = status;
		status = found ? Status.TRACKED : Status.NOT_FOUND;
		if (previous == status)
		{
			return;
		}
		foreach (ITrackableEventHandler handler in handlers)
		{
			handler.OnTrackableStateChanged(previous, status);
		}
	}
}
