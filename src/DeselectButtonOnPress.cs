/*
 * Clears the UI camera's selected object when this button is clicked.
 */
using UnityEngine;

public class DeselectButtonOnPress : MonoBehaviour {
	void OnClick() {
		UICamera.selectedObject = null;
	}
}
