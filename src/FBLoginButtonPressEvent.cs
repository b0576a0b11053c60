/*
 * Opens the Facebook login prompt when clicked.
 */
using UnityEngine;

public class FBLoginButtonPressEvent : MonoBehaviour {
	public void OnClick() {
		UCFacebook.Instance.OpenLoginPrompt();
	}
}
