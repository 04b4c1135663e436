// Stand-in for the Unity engine: axis-aligned boxes kept as centre and extents (half the size).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds (Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size {
			get { return extents * 2; }
			set { extents = value * 0.5f; }
		}

		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		/// <summary>Grows the box to take in point p.</summary>
		public void Encapsulate (Vector3 p)
		{
			SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
		}

		public void Encapsulate (Bounds b)
		{
			SetMinMax(Vector3.Min(min, b.min), Vector3.Max(max, b.max));
		}

		void SetMinMax (Vector3 lo, Vector3 hi)
		{
			extents = (hi - lo) * 0.5f;
			center = lo + extents;
		}
	}
}
