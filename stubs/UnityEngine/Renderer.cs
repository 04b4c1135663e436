// Stand-in for the Unity engine: renderers, mesh filters and text meshes. Nothing is drawn; a
// renderer keeps its materials, whether it is shown, and the world box of its mesh.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool isEnabled = true;
		private Material[] rendererMaterials = new Material[0];

		/// <summary>
		/// Whether the object is shown.
		/// </summary>
		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		/// <summary>
		/// The materials as they were given, shared with whatever else uses them.
		/// </summary>
		public Material[] sharedMaterials {
			get { return (Material[])rendererMaterials.Clone(); }
			set { rendererMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material sharedMaterial {
			get { return rendererMaterials.Length == 0 ? null : rendererMaterials[0]; }
			set { setFirst(value); }
		}

		/// <summary>
		/// This renderer's own materials: each shared one is first replaced by a copy named
		/// "NAME (Instance)", kept from then on; every read gives a new array of them. Setting stores
		/// the array given (a shared material in it is copied again on the next read).
		/// </summary>
		public Material[] materials {
			get {
				for (int i = 0; i < rendererMaterials.Length; i++) {
					instance(i);
				}
				return (Material[])rendererMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>
		/// This renderer's own copy of its first material (see materials).
		/// </summary>
		public Material material {
			get {
				if (rendererMaterials.Length == 0) {
					return null;
				}
				return instance(0);
			}
			set { setFirst(value); }
		}

		/// <summary>
		/// The world box of the MeshFilter's mesh on this object (its local box's corners moved by
		/// localToWorldMatrix), or an empty box at the object's position when it has none.
		/// </summary>
		public Bounds bounds {
			get {
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter == null ? null : filter.sharedMesh;
				if (mesh == null) {
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds local = mesh.bounds;
				Matrix4x4 toWorld = transform.localToWorldMatrix;
				Vector3 lo = local.min;
				Vector3 hi = local.max;
				Bounds world = new Bounds(toWorld.MultiplyPoint(lo), Vector3.zero);
				for (int corner = 1; corner < 8; corner++) {
					Vector3 p = new Vector3((corner & 1) == 0 ? lo.x : hi.x, (corner & 2) == 0 ? lo.y : hi.y,
						(corner & 4) == 0 ? lo.z : hi.z);
					world.Encapsulate(toWorld.MultiplyPoint(p));
				}
				return world;
			}
		}

		private Material instance(int i)
		{
			Material m = rendererMaterials[i];
			if (m == null || m.instanceOwner == this) {
				return m;
			}
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.instanceOwner = this;
			rendererMaterials[i] = copy;
			return copy;
		}

		private void setFirst(Material m)
		{
			if (rendererMaterials.Length == 0) {
				rendererMaterials = new Material[1];
			}
			rendererMaterials[0] = m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		private Mesh filterMesh;

		public Mesh mesh {
			get { return filterMesh; }
			set { filterMesh = value; }
		}

		public Mesh sharedMesh {
			get { return filterMesh; }
			set { filterMesh = value; }
		}
	}

	/// <summary>
	/// 3D text; the scripts only keep a field of this type.
	/// </summary>
	public sealed class TextMesh : Component
	{
	}
}
