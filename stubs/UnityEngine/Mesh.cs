// Stand-in for the Unity engine: meshes as plain arrays of vertices, uv and triangles, with the
// bounds of their vertices (GUIWrapper measures its screen rects, and so every tap, from them).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object
	{
		private Vector3[] meshVertices = new Vector3[0];
		private Bounds meshBounds;

		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public Vector3[] vertices {
			get { return meshVertices; }
			set {
				meshVertices = value;
				RecalculateBounds();
			}
		}

		public Bounds bounds {
			get { return meshBounds; }
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			meshBounds = new Bounds();
			for (int i = 0; i < meshVertices.Length; i++) {
				if (i == 0) {
					meshBounds = new Bounds(meshVertices[0], Vector3.zero);
				}
				meshBounds.Encapsulate(meshVertices[i]);
			}
		}

		public void Optimize() {}

		/// <summary>
		/// Replaces the contents with the parts, each moved by its matrix.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance part in combine) {
				foreach (int index in part.mesh.triangles) {
					t.Add(index + v.Count);
				}
				foreach (Vector3 vertex in part.mesh.meshVertices) {
					v.Add(part.transform.MultiplyPoint(vertex));
				}
				u.AddRange(part.mesh.uv);
			}
			vertices = v.ToArray();
			uv = u.ToArray();
			triangles = t.ToArray();
		}

		protected internal override void OnObjectDestroyed()
		{
			Clear();
		}
	}
}
