/*
 * Sends a fixed test message to Facebook once per click, from OnGUI instead of inside the click
 * handler.
 */
using UnityEngine;

public class FBPostTestMessageButtonPressEvent : MonoBehaviour {
	private bool postMessagePending;
	
	public void OnClick() {
		postMessagePending = true;
	}
	
	public void OnGUI() {
		if (postMessagePending) {
			UCFacebook.Instance.PostMessage("More testing for Master Thieves...");
			// OnGUI can run several times per frame, so clearing the flag keeps it to one post per
			// click.
			postMessagePending = false;
		}
	}
}
