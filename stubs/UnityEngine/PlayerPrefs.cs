// Stand-in for the Unity engine: PlayerPrefs keeps int and string values by key in
// persistentDataPath/playerprefs.json, read on first use (again when the data folder changes) and
// written by Save; the host calls Save when the player quits.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Stored
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Stored stored;
		private static string loadedFrom;

		private static string file {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		private static Stored prefs {
			get {
				if (stored == null || loadedFrom != Application.persistentDataPath) {
					loadedFrom = Application.persistentDataPath;
					stored = File.Exists(file) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(file)) : new Stored();
				}
				return stored;
			}
		}

		public static bool HasKey(string key)
		{
			return prefs.ints.ContainsKey(key) || prefs.strings.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			int value;
			return prefs.ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			prefs.strings.Remove(key);
			prefs.ints[key] = value;
		}

		public static string GetString(string key)
		{
			string value;
			return prefs.strings.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			prefs.ints.Remove(key);
			prefs.strings[key] = value;
		}

		public static void DeleteKey(string key)
		{
			prefs.ints.Remove(key);
			prefs.strings.Remove(key);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}
}
