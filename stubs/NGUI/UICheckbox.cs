// Stand-in for NGUI's UICheckbox: a click toggles isChecked; every change calls onStateChange.
public class UICheckbox : UnityEngine.MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public OnStateChange onStateChange;
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (onStateChange != null) onStateChange(value);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	internal override string Describe()
	{
		return mChecked ? "checkbox on" : "checkbox off";
	}
}
