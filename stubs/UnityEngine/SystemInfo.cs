// stand-in of UnityEngine.SystemInfo, NetworkReachability and RuntimePlatform
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WiiPlayer = 6, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11
	}

	public sealed class SystemInfo
	{
		/// <summary>
		/// Returns the host-set UnityHost.DeviceId, where Unity reads an identifier from the
		/// device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return UnityHost.DeviceId; } }
	}
}
