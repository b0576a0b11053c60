using System;
using UnityEngine;

/// <summary>
/// The safe's panel: shows the button sequence of the crackable the player stands on and hands the
/// panel's button presses (events named after Crackable.SafeButton values) to that crackable.
/// </summary>
public class SafePanel : MonoBehaviour, IGMEventListener {
	public UILabel sequenceLabel;

	private Crackable crackable;

	// Registered from Awake, so it hears events while the panel is hidden.
	void Awake() {
		GameManager.Instance.RegisterIGMEventListener(this);
	}

	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}

	public void EventFired(GMEvent e) {
		if (e.EventType == "SCROLL_IN_SAFE_PANEL") {
			crackable = (Crackable)e.EventArgs[0];
			ShowSequence((Crackable.SafeButton[])e.EventArgs[1]);
			GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeIn", gameObject.name));
		} else if (e.EventType == Crackable.CRACKABLE_RESTARTED && crackable != null) {
			ShowSequence((Crackable.SafeButton[])e.EventArgs[0]);
		} else if (e.EventType == "SCROLL_OUT_SAFE_PANEL" || e.EventType == Crackable.CRACKABLE_COMPLETED) {
			crackable = null;
			GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeOut", gameObject.name));
		} else if (crackable != null && Enum.IsDefined(typeof(Crackable.SafeButton), e.EventType)) {
			crackable.ButtonPressed((Crackable.SafeButton)Enum.Parse(typeof(Crackable.SafeButton), e.EventType));
		}
	}

	private void ShowSequence(Crackable.SafeButton[] sequence) {
		string[] names = Array.ConvertAll(sequence, b => b.ToString().Substring("BUTTON_".Length).ToLower());
		sequenceLabel.text = string.Join(" ", names);
	}
}
