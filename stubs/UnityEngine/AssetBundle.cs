// Part of the stand-in for the Unity engine (stubs/UnityEngine): not Unity's code, written from how
// the app's scripts use it. An AssetBundle stands in for an engine-built bundle. Its file format is
// this project's own: UTF-8 text whose first line is "UnityBundle", then one asset name a line.
// Loading a name the bundle holds gives a placeholder prefab: an asset GameObject of that name with
// a unit cube mesh and a "wheel" material, made once per name per bundle.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object {

		const string header = "UnityBundle";

		readonly HashSet<string> names = new HashSet<string>(StringComparer.Ordinal);
		readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>(StringComparer.Ordinal);

		AssetBundle() {
		}

		/// <summary>The bundle those bytes hold, or null when they are not a bundle.</summary>
		internal static AssetBundle FromBytes(byte[] bytes) {
			if(bytes == null){
				return null;
			}
			int skip = bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF ? 3 : 0;
			string content;
			try {
				content = new UTF8Encoding(false, true).GetString(bytes, skip, bytes.Length - skip);
			} catch(ArgumentException) {
				return null;
			}
			string[] lines = content.Split('\n');
			if(lines[0].TrimEnd('\r') != header){
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			for(int i = 1; i < lines.Length; i++){
				string name = lines[i].Trim();
				if(name.Length > 0){
					bundle.names.Add(name);
				}
			}
			return bundle;
		}

		public Object Load(string name) {
			return Placeholder(name);
		}

		public AssetBundleRequest LoadAsync(string name, Type type) {
			GameObject prefab = Placeholder(name);
			Object asset = prefab;
			if(prefab != null && type != null && !type.IsInstanceOfType(prefab)){
				asset = typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
			}
			return new AssetBundleRequest(asset);
		}

		public void Unload(bool unloadAllLoadedObjects) {
			if(unloadAllLoadedObjects){
				foreach(GameObject prefab in loaded.Values){
					if(prefab != null){
						Destroy(prefab);
					}
				}
			}
			loaded.Clear();
		}

		GameObject Placeholder(string name) {
			if(name == null || !names.Contains(name)){
				return null;
			}
			GameObject prefab;
			if(loaded.TryGetValue(name, out prefab) && prefab != null){
				return prefab;
			}
			Engine.AsAsset(delegate {
				prefab = new GameObject(name);
				MeshFilter filter = prefab.AddComponent<MeshFilter>();
				filter.mesh = UnitCube();
				MeshRenderer renderer = prefab.AddComponent<MeshRenderer>();
				Material material = new Material(Shader.Find("Diffuse"));
				material.name = "wheel";
				renderer.material = material;
			});
			loaded[name] = prefab;
			return prefab;
		}

		// A cube of side 1 centred on the origin, faces wound clockwise seen from outside.
		static Mesh UnitCube() {
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] {
				new Vector3(-0.5f, -0.5f, -0.5f),
				new Vector3(0.5f, -0.5f, -0.5f),
				new Vector3(0.5f, 0.5f, -0.5f),
				new Vector3(-0.5f, 0.5f, -0.5f),
				new Vector3(-0.5f, -0.5f, 0.5f),
				new Vector3(0.5f, -0.5f, 0.5f),
				new Vector3(0.5f, 0.5f, 0.5f),
				new Vector3(-0.5f, 0.5f, 0.5f)
			};
			mesh.triangles = new int[] {
				0, 3, 2, 0, 2, 1,
				5, 6, 7, 5, 7, 4,
				4, 7, 3, 4, 3, 0,
				1, 2, 6, 1, 6, 5,
				3, 7, 6, 3, 6, 2,
				0, 1, 5, 0, 5, 4
			};
			mesh.RecalculateBounds();
			return mesh;
		}
	}

	public class AssetBundleRequest : IYieldDone {

		readonly Object loadedAsset;

		internal AssetBundleRequest(Object asset) {
			loadedAsset = asset;
		}

		public Object asset {
			get { return loadedAsset; }
		}

		// The placeholder is made at once, so the request is done from the start.
		public bool isDone {
			get { return true; }
		}

		bool IYieldDone.Done {
			get { return isDone; }
		}
	}
}
