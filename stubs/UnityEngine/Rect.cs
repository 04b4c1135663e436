// Stand-in for the Unity engine: screen rectangles, offsets and resolutions.
namespace UnityEngine
{
	/// <summary>
	/// x, y, width and height exactly as given: xMax is x + width and yMax is y + height even when
	/// the size is negative (the text layout builds such rects).
	/// </summary>
	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin => x;
		public float xMax => x + width;
		public float yMin => y;
		public float yMax => y + height;

		/// <summary>True when p lies between the two x edges and the two y edges (low edge included).</summary>
		public bool Contains (Vector2 p)
		{
			return Between(p.x, x, xMax) && Between(p.y, y, yMax);
		}

		public bool Contains (Vector3 p) => Contains(new Vector2(p.x, p.y));

		static bool Between (float v, float a, float b) => Mathf.Min(a, b) <= v && v < Mathf.Max(a, b);
	}

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset () { }
	}

	public struct Resolution
	{
		public int width, height;
	}
}
