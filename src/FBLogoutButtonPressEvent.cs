/*
 * Logs the player out of Facebook when clicked.
 */
using UnityEngine;

public class FBLogoutButtonPressEvent : MonoBehaviour {
	public void OnClick() {
		UCFacebook.Instance.Logout();
	}
}
