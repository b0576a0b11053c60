using UnityEngine;

public class FBPostTestMessageButtonPressEvent : MonoBehaviour {
	private bool postScreenie;
	
	public void OnClick() {
		postScreenie = true;
	}
	
	public void OnGUI() {
		if (postScreenie) {
			UCFacebook.Instance.PostMessage("More testing for Master Thieves...");
			postScreenie = false;
		}
	}
}
