// stand-in of UnityEngine.Time: game time advanced by UnityHost.Step
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, real;

		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static float time { get { return (float)now; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get; internal set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			// Unlike Unity, where the fixed step is a setting, each frame's dt overwrites it here.
			fixedDeltaTime = dt;
			now += dt;
			real += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			now = real = 0;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
