using System;
using UnityEngine;


/// <summary>
/// Crackables are scripts for the mini-game that restarts every time the player
/// presses a wrong button.
/// </summary>
public class Crackable : MonoBehaviour, IGMEventListener, IResettable {
	public enum SafeButton {
		BUTTON_LEFT,
		BUTTON_MIDDLE,
		BUTTON_RIGHT
	}
	
	public int DIFFICULTY_EASY = 4;
	public int DIFFICULTY_NORMAL = 5;
	public int DIFFICULTY_HARD = 6;
	
	public const string BUTTON_CORRECT = "BUTTON_CORRECT";
	public const string BUTTON_INCORRECT = "BUTTON_INCORRECT";
	public const string CRACKABLE_COMPLETED = "CRACKABLE_COMPLETED";
	public const string CRACKABLE_RESTARTED = "CRACKABLE_RESTARTED";

	private int difficulty;
	private SafeButton[] safeButtons;
	private int currentIdx;

	/// <summary>
	/// Gets a value indicating whether this instance is complete.
	/// </summary>
	/// <value>
	/// true if this instance is complete; otherwise, false.
	/// </value>
	public bool IsComplete {
		// Complete once every required button has been pressed in order; currentIdx counts correct
		// presses.
		get { return currentIdx >= difficulty; }
	}
	
	// Use this for initialization
	void Start () {
		difficulty = DIFFICULTY_NORMAL;
		Reset();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Actions to occur when a collision between two objects begins.
	/// </summary>
	/// <param name='other'>
	/// Another.
	/// </param>
	public void OnTriggerEnter(Collider other) {
		if (IsPlayer(other)) {
			// The panel receives the crackable itself and the button sequence to show.
			GameManager.Instance.FireEventWithName("SCROLL_IN_SAFE_PANEL", new System.Object[] {this, safeButtons});
		}
	}

	/// <summary>
	/// Actions to occur when a collision between two objects ends.
	/// </summary>
	/// <param name='other'>
	/// Another.
	/// </param>
	public void OnTriggerExit(Collider other) {
		if (IsPlayer(other)) {
			GameManager.Instance.FireEventWithName("SCROLL_OUT_SAFE_PANEL", new System.Object[] {this});
		}
	}

	/// <summary>
	/// Determines if the given Collider is the player.
	/// </summary>
	/// <param name='other'>
	/// Some collider.
	/// </param>
	private bool IsPlayer(Collider other) {
		return other.gameObject.layer == LayerMask.NameToLayer("Player");
	}

	/// <summary>
	/// Resets the required buttons.
	/// </summary>
	private void ResetButtonsRequired() {
		// One random button per step, so the sequence length equals difficulty.
		safeButtons = new SafeButton[difficulty];
		for (int i = 0; i < difficulty; i++) {
			safeButtons[i] = GameObjectExtensions.RandomEnumValue<SafeButton>();
		}
		GameManager.Instance.FireEventWithName(CRACKABLE_RESTARTED, new System.Object[] {safeButtons});
	}
	
	public void ButtonPressed(SafeButton sButton) {
		// Pressing again after completion indexes past the end and throws.
		if (safeButtons[currentIdx] == sButton) {
			// correct
			currentIdx++;
			GameManager.Instance.FireEventWithName(BUTTON_CORRECT, new System.Object[] {this});
			if (IsComplete) {
				GameManager.Instance.FireEventWithName(CRACKABLE_COMPLETED, new System.Object[] {this});
			}
		} else {
			// incorrect, restart
			GameManager.Instance.FireEventWithName(BUTTON_INCORRECT, new System.Object[] {this});
			// A wrong press redraws the whole sequence rather than repeating the old one.
			Reset();
		}
	}

	#region IGMEventListener implementation
	/// <summary>
	/// Fired when [event fired].  Does nothing.
	/// </summary>
	/// <param name='e'>
	/// A GMEvent.
	/// </param>
	public void EventFired(GMEvent e) {
	}

	#endregion


	#region IResettable implementation
	/// <summary>
	/// Resets this instance to its original state.
	/// </summary>
	public void Reset() {
		currentIdx = 0;
		ResetButtonsRequired();
	}

	#endregion
}
