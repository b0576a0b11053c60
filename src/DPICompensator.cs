using UnityEngine;

public class DPICompensator : MonoBehaviour
{
	// This bool just allows us to pretend we're on a really small screen in the
	// Editor, to see what the UI looks like on one.
	public bool fakeSmallScreen = false;
	
	private float compensationFactor = 1.0f;
	public float CompensationFactor {
		get {
			return compensationFactor;
		}
	}
	
	// Use this for initialization
	void Start () {
		var uiRoot = GetComponent<UIRoot>();
		if (uiRoot == null) {
			Debug.LogError("DPICompensator: Can not operate without a UIRoot component on the GameObject.");
			return;
		}

		// Screen.dpi is 0 when unknown; returning here keeps the defaults and avoids dividing by
		// zero.
		if (Screen.dpi == 0.0f && !fakeSmallScreen) {
			Debug.Log("DPICompensator: Unable to determine DPI for this device. Keeping defaults.");
			return;
		}
		
		// Do some software design to see what size screen we have.
		float screenHeightInches = Screen.height / Screen.dpi;

		// Screens under 3 inches tall get 75% of manualHeight, e.g. 480 px at 326 dpi is about
		// 1.47 in, so 640 becomes 480.
		if (screenHeightInches < 3.0f || fakeSmallScreen) {
			// OMG A SMALL SCREEN!? That's crazy. Let's scale everything down.
			compensationFactor = 0.75f;
			uiRoot.manualHeight = (int)(uiRoot.manualHeight * compensationFactor);
		}
	}
}
