// Stand-in for UnityEngine.Application: a built desktop Linux player (never the editor); scene loads go through EngineRunner.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public class Application
	{
		internal static bool editor;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return editor; } }
		public static string persistentDataPath { get { return EngineRunner.persistentDataPath; } }
		public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(EngineRunner.resourcesPath).TrimEnd(Path.DirectorySeparatorChar)); } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;

		/// Loads at the end of the current frame.
		public static void LoadLevel(string name) { EngineRunner.requestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineRunner.requestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineRunner.requestLoad(name, true); }

		/// <summary>
		/// Unity's Application has no reset: here it puts the editor flag, frame rate, loading
		/// priority and loaded level back to their starting values.
		/// </summary>
		internal static void reset()
		{
			editor = false;
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.Normal;
			loadedLevelName = "";
			loadedLevel = -1;
		}
	}
}
