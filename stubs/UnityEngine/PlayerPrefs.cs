// Stand-in for UnityEngine.PlayerPrefs: values kept for the run, read from and saved to <persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store prefs
		{
			get {
				if (store == null) store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { int v; return prefs.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return prefs.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return prefs.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); prefs.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); prefs.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); prefs.strings[key] = value; }
		public static bool HasKey(string key) { return prefs.ints.ContainsKey(key) || prefs.floats.ContainsKey(key) || prefs.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.ints.Remove(key); prefs.floats.Remove(key); prefs.strings.Remove(key); }
		public static void DeleteAll() { store = new Store(); }

		/// <summary>
		/// Values are written to the file only when Save is called here, while Unity also writes
		/// PlayerPrefs to disk on its own when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}

		internal static void reset() { store = null; }
	}
}
