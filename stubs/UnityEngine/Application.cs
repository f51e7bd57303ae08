// stand-in of UnityEngine.Application: scene loading through UnityHost's scene registry, platform, reachability
namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return UnityHost.Reachability; } }

		//during a frame the load happens at its end, as unity does; from the host at once
		public static void LoadLevel(string name)
		{
			if (UnityHost.inFrame || UnityHost.loading) UnityHost.pendingLevel = name;
			else UnityHost.LoadNow(name);
		}
	}
}
