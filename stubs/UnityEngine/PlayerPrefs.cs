// Part of the stand-in for the Unity engine (stubs/UnityEngine): not Unity's code, written from how
// the app's scripts use it. PlayerPrefs keeps int and string values by key in
// persistentDataPath/playerprefs.json, read on first use (again when the data folder changes) and
// written by Save; the host calls Save when the player quits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs {

		const string fileName = "playerprefs.json";

		// The file's shape: each key is in one of the two tables.
		class Stored {
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		static Dictionary<string, int> ints;
		static Dictionary<string, string> strings;
		static string loadedFrom;

		public static bool HasKey(string key) {
			Load();
			return key != null && (ints.ContainsKey(key) || strings.ContainsKey(key));
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue) {
			Load();
			int value;
			return key != null && ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Load();
			if(key == null){
				return;
			}
			strings.Remove(key);
			ints[key] = value;
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue) {
			Load();
			string value;
			return key != null && strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			Load();
			if(key == null){
				return;
			}
			ints.Remove(key);
			strings[key] = value ?? "";
		}

		public static void DeleteKey(string key) {
			Load();
			if(key == null){
				return;
			}
			ints.Remove(key);
			strings.Remove(key);
		}

		/// <summary>Writes the values to the file (whole: a temporary file moved into place).</summary>
		public static void Save() {
			Load();
			string folder = Application.persistentDataPath;
			if(string.IsNullOrEmpty(folder)){
				return;
			}
			Stored stored = new Stored();
			stored.ints = ints;
			stored.strings = strings;
			string file = Path.Combine(folder, fileName);
			string temporary = file + ".part";
			Directory.CreateDirectory(folder);
			File.WriteAllText(temporary, JsonSerializer.Serialize(stored));
			File.Move(temporary, file, true);
		}

		// Reads the file on first use, and again when persistentDataPath has changed since.
		static void Load() {
			string folder = Application.persistentDataPath ?? "";
			if(ints != null && folder == loadedFrom){
				return;
			}
			ints = new Dictionary<string, int>();
			strings = new Dictionary<string, string>();
			loadedFrom = folder;
			if(folder.Length == 0){
				return;
			}
			string file = Path.Combine(folder, fileName);
			if(!File.Exists(file)){
				return;
			}
			try {
				Stored stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(file));
				if(stored != null && stored.ints != null){
					ints = stored.ints;
				}
				if(stored != null && stored.strings != null){
					strings = stored.strings;
				}
			} catch(JsonException) {
			} catch(IOException) {
			}
		}
	}
}
