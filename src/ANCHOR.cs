/// <summary>
/// Ten placement options: free, centred, each edge, and each corner.
/// </summary>
public enum ANCHOR
{
	FREE = 0,
	CENTER = 1,
	LEFT = 2,
	RIGHT = 3,
	TOP = 4,
	BOTTOM = 5,
	TOPLEFT = 6,
	TOPRIGHT = 7,
	BOTTOMLEFT = 8,
	BOTTOMRIGHT = 9
}
