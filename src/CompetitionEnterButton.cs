/*
 * Forwards a click to the linked CompetitionForm to submit an entry.
 */
using UnityEngine;

public class CompetitionEnterButton : MonoBehaviour {
	public CompetitionForm compForm;
	
	void OnClick() {
		compForm.EnterButtonPressed();
	}
}
