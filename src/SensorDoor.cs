using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A door on a tile, closed (shown, and blocking with its collider) until a DoorKey whose door
/// tiles hold this tile is stolen.
/// </summary>
public class SensorDoor : MonoBehaviour, IGMEventListener {
	void Awake() {
		GameManager.Instance.RegisterIGMEventListener(this);
	}

	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}

	public void Reset() {
		SetOpen(false);
	}

	public void EventFired(GMEvent e) {
		if (e.EventType != DoorKey.DOOR_KEY_ACQUIRED_EVENT || e.EventArgs == null) {
			return;
		}
		DoorKey key = e.EventArgs[0] as DoorKey;
		KeyValuePair<int, int> tile = new KeyValuePair<int, int>(
			Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z));
		if (key != null && key.DoorCoordinates.Contains(tile)) {
			SetOpen(true);
		}
	}

	private void SetOpen(bool open) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = !open;
		}
		foreach (Collider c in GetComponentsInChildren<Collider>()) {
			c.enabled = !open;
		}
	}
}
