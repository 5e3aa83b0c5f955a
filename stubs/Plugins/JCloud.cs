// Stands in for the JCloud iCloud document plug-in (JCloudDocument, JCloudData): no cloud here, documents are plain files under Application.persistentDataPath.
using System.IO;
using UnityEngine;

public class JCloudDocument
{
	// A document path such as "Slot0/Save_1" is kept at persistentDataPath + "/Slot0/Save_1".
	static string local(string path) { return Application.persistentDataPath + "/" + path; }

	// No cloud storage is reachable, so documents stay local.
	public static bool PollCloudDocumentAvailability() { return false; }

	public static bool DirectoryExists(string path) { return Directory.Exists(local(path)); }

	public static bool DirectoryCreate(string path) { Directory.CreateDirectory(local(path)); return true; }

	// Bare file names in the directory, or null when it does not exist.
	public static string[] DirectoryGetFiles(string path)
	{
		if (!Directory.Exists(local(path))) return null;
		string[] files = Directory.GetFiles(local(path));
		for (int i = 0; i < files.Length; i++) files[i] = Path.GetFileName(files[i]);
		return files;
	}

	public static bool FileDelete(string path)
	{
		if (!File.Exists(local(path))) return false;
		File.Delete(local(path));
		return true;
	}

	// The document's bytes, or null when there is no such document.
	public static byte[] FileReadAllBytes(string path) { return File.Exists(local(path)) ? File.ReadAllBytes(local(path)) : null; }

	public static bool FileWriteAllBytes(string path, byte[] bytes) { File.WriteAllBytes(local(path), bytes); return true; }
}

public class JCloudData
{
	// No cloud key-value store is reachable.
	public static bool PollCloudDataAvailability() { return false; }
}
