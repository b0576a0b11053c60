using UnityEngine;

/// <summary>
/// A floor plate: the player stepping on it fires "PlayerCaught" with it, once until Reset.
/// </summary>
public class PressureSensor : Security {
	private bool triggered;

	public void Reset() {
		triggered = false;
	}

	void OnTriggerEnter(Collider other) {
		if (triggered || other.gameObject.layer != LayerMask.NameToLayer("Player")) {
			return;
		}
		triggered = true;
		GameManager.Instance.FireEvent(new GMEvent("PlayerCaught", this));
	}
}
