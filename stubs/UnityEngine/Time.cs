// Stand-in for UnityEngine.Time: stepped by EngineRunner's frame loop (scaled game time, unscaled real time).
namespace UnityEngine
{
	public class Time
	{
		static float dt;
		internal static bool inFixedUpdate;

		public static float time { get; private set; }
		public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : dt; } }
		/// <summary>
		/// Returns the last frame's scaled delta as it is, where Unity smooths it over several
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return dt; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void beginFrame(float frameTime)
		{
			frameCount++;
			realtimeSinceStartup += frameTime;
			dt = frameTime * timeScale;
			time += dt;
		}

		internal static void reset()
		{
			time = dt = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedUpdate = false;
		}
	}
}
