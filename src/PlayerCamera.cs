using UnityEngine;

/// <summary>
/// Follows its target from above.
/// </summary>
public class PlayerCamera : MonoBehaviour {
	public Transform target;
	private Vector3 offset = new Vector3(0.0f, 10.0f, -3.0f);

	void LateUpdate() {
		if (target == null) {
			return;
		}
		transform.position = target.position + offset;
		transform.LookAt(target.position);
	}
}
