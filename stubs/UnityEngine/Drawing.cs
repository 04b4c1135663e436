// Stand-in for the Unity engine: the low-level drawing calls, render settings and physics. There is
// no screen to draw on and there are no colliders, so these draw and hit nothing.
namespace UnityEngine
{
	public static class GL
	{
		public static void PushMatrix() {}

		public static void PopMatrix() {}

		public static void LoadProjectionMatrix(Matrix4x4 matrix) {}
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) {}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>
		/// Whether a collider lies between start and end; there are none.
		/// </summary>
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public sealed class Rigidbody : Component
	{
		private bool rotationFrozen;

		public bool freezeRotation {
			get { return rotationFrozen; }
			set { rotationFrozen = value; }
		}
	}
}
