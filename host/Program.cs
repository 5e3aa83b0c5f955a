using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: registers the scenes and prefabs, builds the first scene and runs frames until Ctrl+C
/// (or until the frame count given as an argument). Arguments: [frames] [dataDir]; the save folder
/// may also come from GAME_DATA_DIR, else it is ~/.rpg-game-data.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = -1;
		string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		foreach (string arg in args) {
			int n;
			if (int.TryParse(arg, out n)) frames = n;
			else dataDir = arg;
		}
		if (string.IsNullOrEmpty(dataDir))
			dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rpg-game-data");
		Directory.CreateDirectory(dataDir);
		EngineRunner.persistentDataPath = Path.GetFullPath(dataDir);
		EngineRunner.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		Console.WriteLine("data folder: " + EngineRunner.persistentDataPath);

		bool stop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

		Scenes.registerAll();
		Scenes.startFirstScene();
		for (int i = 0; !stop && (frames < 0 || i < frames); i++) {
			EngineRunner.step();
			// Real time only when running open-ended; a counted run goes as fast as it can.
			if (frames < 0) Thread.Sleep((int)(EngineRunner.frameTime * 1000f));
		}
		EngineRunner.quit();
		Console.WriteLine("stopped in scene " + Application.loadedLevelName + ", exceptions: " + EngineRunner.exceptions.Count);
		return EngineRunner.exceptions.Count == 0 ? 0 : 1;
	}
}
