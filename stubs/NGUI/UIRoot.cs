// Stand-in for NGUI's UIRoot: keeps the manual height the UI is laid out for.
public class UIRoot : UnityEngine.MonoBehaviour
{
	public int manualHeight = 720;
}
