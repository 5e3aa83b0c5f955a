// Stand-in for UnityEngine.Debug: messages go to Debug.logHandler (console by default; tests may replace it to silence or collect).
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class Debug
	{
		public static Action<LogType, string> logHandler = (type, message) => {
			if (type == LogType.Log) Console.WriteLine(message);
			else Console.WriteLine(type + ": " + message);
		};

		static string text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { logHandler(LogType.Log, text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { logHandler(LogType.Warning, text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { logHandler(LogType.Error, text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { logHandler(LogType.Exception, exception.ToString()); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		/// Pauses the editor; a player has none, so nothing happens.
		public static void Break() { }
	}
}
