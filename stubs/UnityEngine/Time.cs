// Stand-in for the Unity engine (UnityEngine.dll): simulated time, advanced by the host's frame loop.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedTime { get { return time; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>
		/// The real time between this frame and the last (0 in the first), which NGUI's RealTime gives.
		/// </summary>
		internal static float realDeltaTime { get; private set; }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		internal static void BeginFrame(float a_step)
		{
			++frameCount;
			deltaTime = a_step * s_timeScale;
		}

		internal static void EndFrame(float a_step)
		{
			time += deltaTime;
			realtimeSinceStartup += a_step;
			realDeltaTime = a_step;
		}

		internal static void Reset()
		{
			s_timeScale = 1f;
			time = 0f;
			deltaTime = 0f;
			realtimeSinceStartup = 0f;
			realDeltaTime = 0f;
			frameCount = 0;
		}
	}
}
