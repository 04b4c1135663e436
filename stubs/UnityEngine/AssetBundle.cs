// Stand-in for the Unity engine: an AssetBundle stands in for an engine-built bundle. Its file
// format is this project's own: UTF-8 text whose first line is "UnityBundle", then one asset name a
// line. Loading a name the bundle holds gives a placeholder prefab, made once: an asset GameObject
// of that name with a unit cube mesh and a "wheel" material.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private string[] names;
		private readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		/// <summary>
		/// The bundle those bytes hold, or null when they are not a bundle.
		/// </summary>
		internal static AssetBundle FromBytes(byte[] bytes)
		{
			string[] lines = Encoding.UTF8.GetString(bytes).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			if (lines.Length == 0 || lines[0] != "UnityBundle") {
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			bundle.names = lines;
			return bundle;
		}

		public Object Load(string name)
		{
			if (Array.IndexOf(names, name) < 1) {
				return null;
			}
			GameObject prefab;
			if (!loaded.TryGetValue(name, out prefab)) {
				Engine.AsAsset(() => prefab = Engine.Cube(name, "wheel"));
				loaded[name] = prefab;
			}
			return prefab;
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest(Load(name));
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) {
				foreach (GameObject prefab in loaded.Values) {
					Destroy(prefab);
				}
			}
			loaded.Clear();
		}
	}

	/// <summary>
	/// The placeholder is made at once, so the request is done from the start.
	/// </summary>
	public class AssetBundleRequest : IYieldDone
	{
		public readonly Object asset;

		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
		}

		bool IYieldDone.Done {
			get { return true; }
		}
	}
}
