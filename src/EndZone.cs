using UnityEngine;

/// <summary>
/// An exit: hidden until every treasure is taken; the player entering it fires
/// "Triggered_EndZone".
/// </summary>
public class EndZone : MonoBehaviour {
	public void Reset() {
		SetVisible(false);
	}

	public void MakeVisible() {
		SetVisible(true);
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			GameManager.Instance.FireEvent(new GMEvent("Triggered_EndZone", this));
		}
	}

	private void SetVisible(bool visible) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = visible;
		}
	}
}
