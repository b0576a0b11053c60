// Stand-in for Prime31's P31RestKit (the plugin's REST base): the request logging switch.
namespace P31RestKit
{
	public class P31Rest
	{
		public bool debugRequests;
	}
}
