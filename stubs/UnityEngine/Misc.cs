// Stand-ins for small UnityEngine parts: SystemInfo, QualitySettings, Social (no sign-in service), AndroidJavaClass/Object (no device),
// iPhoneUtils (no movie), TouchScreenKeyboard, the attributes and enums the scripts use.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : System.Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }

	public sealed class SystemInfo
	{
		/// The machine's memory in megabytes.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		/// No graphics device: nothing is drawn.
		public static string graphicsDeviceName { get { return "Null Device"; } }
	}

	public sealed class QualitySettings
	{
		static int level;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
	}

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		public static ILocalUser localUser { get; } = new LocalUser();
		/// No social service: the report fails.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
		/// No platform view to open.
		public static void ShowAchievementsUI() { }
	}

	/// No Android device: no class exists, every call answers the default value.
	public class AndroidJavaObject : IDisposable
	{
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public enum iPhoneMovieControlMode { Full, Minimal, CancelOnTouch, Hidden }
	public enum iPhoneMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public sealed class iPhoneUtils
	{
		/// No movie player: returns at once.
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode) { }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// No on-screen keyboard: Open gives a keyboard holding the text; a test may set text and done as a user would.
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false)
		{
			return new TouchScreenKeyboard { text = text };
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}
