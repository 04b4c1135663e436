// Stand-in for the Unity engine: Resources hands out the prefabs that the host registered by path
// ("popupWindow", "popupButton"), as the engine would from a Resources folder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, GameObject> registered = new Dictionary<string, GameObject>();

		/// <summary>
		/// For the host: the prefab that Load(path) gives.
		/// </summary>
		public static void Register(string path, GameObject prefab)
		{
			registered[path] = prefab;
		}

		public static Object Load(string path)
		{
			GameObject found;
			return registered.TryGetValue(path, out found) ? found : null;
		}

		/// <summary>
		/// A component type gives that component of the registered prefab.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			GameObject found = Load(path) as GameObject;
			return found == null ? null : found.GetComponent(type);
		}

		public static void UnloadUnusedAssets() {}
	}
}
