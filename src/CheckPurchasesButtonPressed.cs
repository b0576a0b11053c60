/*
 * Runs a purchase restore when clicked, then greys out the button's UIButton for three seconds.
 * Update counts that time down and only runs while the component is enabled.
 */
using UnityEngine;

public class CheckPurchasesButtonPressed : MonoBehaviour {
	private float timer = 0.0f;

	void Start() {
		// Keeps Update from ticking until a click starts the cooldown.
		enabled = false;
	}

	void OnClick() {
		UnibillManager.Instance.RestoreTransactions();
		enabled = true;
		timer = 3.0f;

		var component = GetComponent<UIButton>();
		if (component) {
			component.isEnabled = false;
		}
	}

	void Update() {
		timer -= Time.deltaTime;

		if (timer <= 0.0f) {
			enabled = false;

			var component = GetComponent<UIButton>();
			if (component) {
				component.isEnabled = true;
			}
		}
	}
}
