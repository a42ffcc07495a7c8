/* Stand-in for the game engine: frame timing (Time). The player advances a fixed 0.02 s per frame, so runs are deterministic. */
namespace UnityEngine
{
	public static class Time
	{
		internal static int sFrameCount;
		private static float sUnscaledTime;
		private static float sDeltaTime;
		private static float sTimeScale = 1f;
		private static float sFixedDeltaTime = 0.02f;

		public static float deltaTime { get { return sDeltaTime; } }
		public static float fixedDeltaTime { get { return sFixedDeltaTime; } set { sFixedDeltaTime = value; } }
		public static float realtimeSinceStartup { get { return sUnscaledTime; } }

		internal static void beginFrame()
		{
			sFrameCount++;
			sDeltaTime = sFixedDeltaTime * sTimeScale;
			sUnscaledTime += sFixedDeltaTime;
		}
	}
}
