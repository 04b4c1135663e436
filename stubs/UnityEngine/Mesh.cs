// Stand-in for the Unity engine: meshes as plain arrays of vertices, uv and triangles, with the
// bounds of their vertices (GUIWrapper measures its screen rects, and so every tap, from them).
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
		private Vector2[] meshUV = new Vector2[0];
		private int[] meshTriangles = new int[0];
		private Bounds meshBounds;

		public Mesh() {}

		/// <summary>
		/// A copy of the vertices; setting them copies the array and recomputes the bounds.
		/// </summary>
		public Vector3[] vertices {
			get { return (Vector3[])meshVertices.Clone(); }
			set {
				meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv {
			get { return (Vector2[])meshUV.Clone(); }
			set { meshUV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])meshTriangles.Clone(); }
			set { meshTriangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		/// <summary>
		/// The box around the vertices in the mesh's own space; zero for an empty mesh.
		/// </summary>
		public Bounds bounds {
			get { return meshBounds; }
		}

		public void Clear()
		{
			meshVertices = new Vector3[0];
			meshUV = new Vector2[0];
			meshTriangles = new int[0];
			meshBounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (meshVertices.Length == 0) {
				meshBounds = new Bounds();
				return;
			}
			Vector3 min = meshVertices[0];
			Vector3 max = meshVertices[0];
			for (int i = 1; i < meshVertices.Length; i++) {
				min = Vector3.Min(min, meshVertices[i]);
				max = Vector3.Max(max, meshVertices[i]);
			}
			meshBounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>
		/// Nothing to reorder for a renderer that is not there.
		/// </summary>
		public void Optimize() {}

		/// <summary>
		/// Replaces this mesh's content with the given parts: each part's vertices moved by its
		/// matrix, its triangles shifted past the vertices before it, its uv appended (zeros for a
		/// part without uv). The bounds are recomputed.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			int vertexTotal = 0;
			int triangleTotal = 0;
			bool anyUV = false;
			foreach (CombineInstance part in combine) {
				if (part.mesh == null) {
					continue;
				}
				vertexTotal += part.mesh.meshVertices.Length;
				triangleTotal += part.mesh.meshTriangles.Length;
				anyUV |= part.mesh.meshUV.Length > 0;
			}
			Vector3[] newVertices = new Vector3[vertexTotal];
			Vector2[] newUV = anyUV ? new Vector2[vertexTotal] : new Vector2[0];
			int[] newTriangles = new int[triangleTotal];
			int v = 0;
			int t = 0;
			foreach (CombineInstance part in combine) {
				Mesh m = part.mesh;
				if (m == null) {
					continue;
				}
				for (int i = 0; i < m.meshVertices.Length; i++) {
					newVertices[v + i] = part.transform.MultiplyPoint(m.meshVertices[i]);
					if (anyUV && i < m.meshUV.Length) {
						newUV[v + i] = m.meshUV[i];
					}
				}
				for (int i = 0; i < m.meshTriangles.Length; i++) {
					newTriangles[t + i] = m.meshTriangles[i] + v;
				}
				v += m.meshVertices.Length;
				t += m.meshTriangles.Length;
			}
			meshVertices = newVertices;
			meshUV = newUV;
			meshTriangles = newTriangles;
			RecalculateBounds();
		}

		protected internal override void OnObjectDestroyed()
		{
			Clear();
		}
	}
}
