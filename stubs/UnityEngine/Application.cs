// Stand-in for UnityEngine.Application (Unity engine): an Android player that is online; LoadLevel runs the
// scene builder registered with Host; OpenURL only logs the address.

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; } = "";

		// Destroys all objects but those kept by DontDestroyOnLoad, then builds the named scene.
		public static void LoadLevel(string name) { Host.LoadLevel(name); }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		// Sends OnApplicationQuit to every behaviour that has woken.
		public static void Quit()
		{
			foreach (GameObject go in Host.objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour && ((Behaviour)c).awoken && !c.destroyed) Host.Send((Behaviour)c, "OnApplicationQuit", null);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
