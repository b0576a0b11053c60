using UnityEngine;

/// <summary>
/// Loot: the player entering it picks it up, which hides it and fires "TreasurePickedUp".
/// </summary>
public class Treasure : MonoBehaviour {
	private bool pickedUp;

	public bool PickedUp {
		get { return pickedUp; }
	}

	public void Reset() {
		pickedUp = false;
		SetVisible(true);
	}

	void OnTriggerEnter(Collider other) {
		if (pickedUp || other.gameObject.layer != LayerMask.NameToLayer("Player")) {
			return;
		}
		pickedUp = true;
		SetVisible(false);
		GameManager.Instance.FireEvent(new GMEvent("TreasurePickedUp", this));
		MusicManager.Instance.PlayEffect("pickup_alt", 1.0f);
	}

	private void SetVisible(bool visible) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = visible;
		}
	}
}
