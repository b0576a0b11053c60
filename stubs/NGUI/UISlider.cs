// Stand-in for NGUI's UISlider: keeps its value (0 to 1); shown as `slider 0.50`.
public class UISlider : UnityEngine.MonoBehaviour
{
	public float sliderValue = 1f;

	// NGUI redraws the bar at once here; nothing is drawn, so there is nothing to do.
	public void ForceUpdate()
	{
	}

	internal override string Describe()
	{
		return "slider " + sliderValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
	}
}
