/*
 * Shares a screenshot and caption to Facebook from the win screen. If publish permission is
 * missing, it asks for it first and completes the share when the grant event arrives. GM events
 * about login and permissions turn the button on or off. Once the level time has been posted, the
 * button stays off.
 */
using UnityEngine;
using System.Collections;

public class FBPostScreenshotButton : MonoBehaviour, IGMEventListener
{
	private string message;
	private bool waitingForPermissions;
	
	public void OnEnable() {
		GameManager.Instance.RegisterIGMEventListener(this);
		// A fresh label reads "Share" only while this level's time has not been posted.
		if (!GameManager.Instance.ActiveLevelPlayer.HasPostedLevelTimeToFacebook) {
			UILabel label = GetComponentInChildren<UILabel>();
			if (label) {
				label.text = "Share";
			}
		}
		
		// Without a valid session the button starts disabled. A FacebookLoggedIn event turns it
		// back on.
		if (!UCFacebook.Instance.IsSessionValid()) {
			UIButton button = GetComponent<UIButton>();
			if (button) {
				button.isEnabled = false;
			}
		}
	}
	
	public void OnClick()
	{
		if (UCFacebook.Instance.HasPublishPermissions())
		{
			bool levelTimePost = !GameManager.Instance.ActiveLevelPlayer.HasPostedLevelTimeToFacebook;
			
			message = ScreenshotManager.GenerateCaption();
			// The coroutine delays the post until the frame has finished rendering.
			StartCoroutine("PostScreenshot");
			SetButtonEnabled(false);
			
			UILabel label = GetComponentInChildren<UILabel>();
			if (label) {
				label.text = "Shared";
			}
		}
		else
		{
			// Marks this button as the one that asked for permission. EventFired then repeats the
			// click when the grant arrives.
			waitingForPermissions = true;
			UCFacebook.Instance.RequestPublishPermissions();
		}
	}

	IEnumerator PostScreenshot() {
		yield return new WaitForEndOfFrame();
		UCFacebook.Instance.PostScreenshot(message);
	}

	public void EventFired(GMEvent e) {
		if (e.EventType == "FacebookLoggedIn") {
			SetButtonEnabled(true);
		} else if (e.EventType == "FacebookLoggedOut") {
			SetButtonEnabled(false);
		} else if (e.EventType == "FacebookPublishPermissionsGranted") {
			// Posts only the share that asked for the permission; OnClick leaves the button off.
			if (waitingForPermissions) {
				waitingForPermissions = false;
				OnClick();
			} else {
				SetButtonEnabled(true);
			}
		} else if (e.EventType == "FacebookPublishPermissionsRevoked") {
			// Allow them to try again...?
			SetButtonEnabled(true);
		}
	}
	
	private void SetButtonEnabled(bool e) {
		UIButton button = GetComponent<UIButton>();
		if (button) {
			// Enabling never overrides a finished post. Once the time is posted the button stays
			// disabled.
			button.isEnabled = e && !GameManager.Instance.ActiveLevelPlayer.HasPostedLevelTimeToFacebook;
		}
	}
}
