// Stand-in for NGUI's UIButton: a disabled button blocks the host's clicks; shown as `button on|off`.
public class UIButton : UnityEngine.MonoBehaviour
{
	public bool isEnabled = true;

	internal override bool BlocksClick { get { return !isEnabled; } }

	internal override string Describe()
	{
		return isEnabled ? "button on" : "button off";
	}
}
