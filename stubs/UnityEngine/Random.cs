// stand-in of UnityEngine.Random and UnityEngine.Debug
namespace UnityEngine
{
	public sealed class Random
	{
		internal static System.Random theRng = new System.Random();

		public static float value { get { return (float)theRng.NextDouble(); } }

		public static float Range(float min, float max) { return min + (max - min) * (float)theRng.NextDouble(); }

		//max is exclusive; when max < min the range is (max, min], as unity
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? theRng.Next(min, max) : theRng.Next(max + 1, min + 1);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}

	public sealed class Debug
	{
		public static void Log(object message) { Write(Text(message)); }
		public static void LogWarning(object message) { Write(Text(message)); }
		public static void LogError(object message) { Write(Text(message)); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		internal static void Write(string s) { UnityHost.Log(s); }
	}
}
