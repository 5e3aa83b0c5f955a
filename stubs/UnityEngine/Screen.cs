// Stand-in for UnityEngine.Screen and SleepTimeout: a screen size the host or a test may set (default 1024x768).
namespace UnityEngine
{
	public class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void reset()
		{
			width = 1024;
			height = 768;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
