using UnityEngine;

/// <summary>
/// A marker trackable is identified by an integer ID, which changes only through SetMarkerID; that
/// method reports success.
/// </summary>
public interface IEditorMarkerBehaviour : IEditorTrackableBehaviour
{
    /// <summary>
    /// ID for the marker that this trackable is attached to
    /// </summary>
    int MarkerID
    {
        get;
    }

    /// <summary>
    /// Sets the marker ID for this trackable
    /// </summary>
    /// <param name="markerID">ID for the marker this object should use</param>
    /// <returns>Whether or not this object can load this marker</returns>
    bool SetMarkerID(int markerID);

    void InitializeMarker(Marker marker);
}
