// Stand-in for Prime31's sample FacebookEventListener (Facebook plugin), which only logs the plugin's events;
// here the stand-in service logs them itself, so this is empty.
public class FacebookEventListener : UnityEngine.MonoBehaviour
{
}
