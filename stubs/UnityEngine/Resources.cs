// Part of the stand-in for the Unity engine (stubs/UnityEngine): not Unity's code, written from how
// the app's scripts use it. Resources hands out the prefabs the host registered by path
// ("popupWindow", "popupButton"), as the engine would from a Resources folder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources {

		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.Ordinal);

		/// <summary>For the host: the prefab that Load(path) gives.</summary>
		public static void Register(string path, Object prefab) {
			if(prefab == null){
				registered.Remove(path);
			}else{
				registered[path] = prefab;
			}
		}

		public static Object Load(string path) {
			Object found;
			if(path != null && registered.TryGetValue(path, out found) && found != null){
				return found;
			}
			return null;
		}

		// A component type asked of a registered GameObject gives that component of it.
		public static Object Load(string path, Type type) {
			Object found = Load(path);
			if(found == null || type == null || type.IsInstanceOfType(found)){
				return found;
			}
			GameObject gameObject = found as GameObject;
			if(gameObject != null && typeof(Component).IsAssignableFrom(type)){
				Component component = gameObject.GetComponent(type);
				return component != null ? component : null;
			}
			return null;
		}

		// Nothing is kept that could be freed: the stand-in holds no unused assets.
		public static void UnloadUnusedAssets() {
		}
	}
}
