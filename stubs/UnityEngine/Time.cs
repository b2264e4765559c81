/* Stand-in for the engine's Time: a simulated clock advanced by EngineLoop.Step. time and
   deltaTime are scaled by timeScale (and read as the fixed step inside FixedUpdate);
   realtimeSinceStartup is the unscaled sum of the host's frame times. */
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_FixedTime;
		internal static float s_DeltaTime;
		internal static float s_Realtime;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;

		public static float time
		{
			get { return s_InFixed ? s_FixedTime : s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return s_Realtime; }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		internal static void BeginFrame(float unscaledDelta)
		{
			s_Realtime += unscaledDelta;
			s_DeltaTime = System.Math.Min(unscaledDelta, maximumDeltaTime) * timeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_FixedTime = 0f;
			s_DeltaTime = 0f;
			s_Realtime = 0f;
			s_FrameCount = 0;
			s_InFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}
	}
}
