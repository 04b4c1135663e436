/// <summary>
/// Camera commands: move forward, back, left or right, zoom in or out, or reset.
/// </summary>
public enum CameraMovement
{
	forward,
	backward,
	left,
	right,
	zoomIn,
	zoomOut,
	reset
}
