// Stand-in for UnityEngine.Resources and TextAsset: text files under EngineRunner.resourcesPath, prefabs from registered builders,
// blank placeholders for art asked for by type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() { data = new byte[0]; }
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }

		public byte[] bytes { get { return data; } }
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	public class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// A registered prefab, else a text file as TextAsset, else null.
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// As Load(path), restricted to the type; for other asset types (Texture, AudioClip, Material...) a blank one named after the path.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string key = path + "|" + type.FullName;
			Object found;
			if (loaded.TryGetValue(key, out found) && found != null) return found;
			if (type.IsAssignableFrom(typeof(GameObject))) found = EngineRunner.loadPrefab(path);
			if (found == null && type.IsAssignableFrom(typeof(TextAsset))) found = loadText(path);
			// For any other non-component asset type a blank object is made even when no file
			// exists at the path, where Unity's Resources.Load returns null for a missing asset.
			if (found == null && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object)
					&& type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type)) {
				found = (Object)Cloner.createFresh(type);
				found.name = Path.GetFileName(path);
			}
			if (found != null && !(found is GameObject)) loaded[key] = found;
			return found;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in EngineRunner.objects) add(list, go, type);
			foreach (GameObject go in EngineRunner.prefabObjects()) add(list, go, type);
			foreach (Object o in loaded.Values) if (type.IsInstanceOfType(o) && !list.Contains(o)) list.Add(o);
			return Object.toTypedArray(list, type);
		}

		static void add(List<Object> list, GameObject go, Type type)
		{
			if (go.destroyed) return;
			if (type.IsInstanceOfType(go)) list.Add(go);
			foreach (Component c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
		}

		// Unity's resource paths ignore case; the files keep theirs.
		static TextAsset loadText(string path)
		{
			string dir = EngineRunner.resourcesPath;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && dir != null; i++) dir = match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
			if (dir == null || !Directory.Exists(dir)) return null;
			string file = match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
			return file == null ? null : new TextAsset(parts[parts.Length - 1], File.ReadAllBytes(file));
		}

		static string match(string[] entries, string name, bool isFile)
		{
			string found = null;
			foreach (string e in entries) {
				if (isFile && Array.IndexOf(textExtensions, Path.GetExtension(e).ToLowerInvariant()) < 0) continue;
				string n = isFile ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
				if (n == name) return e;
				if (found == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) found = e;
			}
			return found;
		}

		internal static void reset() { loaded.Clear(); }
	}
}
