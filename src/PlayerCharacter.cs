using UnityEngine;

/// <summary>
/// The thief: walks on the ground by the "Horizontal" and "Vertical" axes while the level is
/// being played, stopped by colliders on the "Walls" layer, and dashes on "Jump", after which the
/// dash must recharge.
/// </summary>
public class PlayerCharacter : MonoBehaviour {
	public Transform satchelTransform;
	private float walkSpeed = 3.0f;
	private float dashSpeed = 9.0f;
	private float dashDuration = 0.25f;
	private float dashDelay = 2.0f;
	private float radius = 0.3f;

	private float dashTimeLeft;
	private float dashDelayLeft;

	/// <summary>
	/// 1 just after a dash, falling to 0 when the next dash is ready.
	/// </summary>
	public float GetNormalisedDashDelay() {
		return dashDelay > 0.0f ? Mathf.Clamp01(dashDelayLeft / dashDelay) : 0.0f;
	}

	void Update() {
		dashTimeLeft = Mathf.Max(0.0f, dashTimeLeft - Time.deltaTime);
		dashDelayLeft = Mathf.Max(0.0f, dashDelayLeft - Time.deltaTime);

		LevelPlayer levelPlayer = GameManager.Instance.ActiveLevelPlayer;
		if (levelPlayer == null || levelPlayer.CurrentLevelState != LevelState.Playing) {
			return;
		}

		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0.0f, Input.GetAxis("Vertical"));
		if (move.sqrMagnitude > 1.0f) {
			move = move.normalized;
		}
		if (Input.GetButtonDown("Jump") && dashDelayLeft <= 0.0f) {
			dashTimeLeft = dashDuration;
			dashDelayLeft = dashDelay;
		}
		if (dashTimeLeft > 0.0f) {
			// A dash goes at full speed in the walking direction, or straight ahead when standing.
			move = move.sqrMagnitude > 0.0f ? move.normalized * dashSpeed : transform.forward * dashSpeed;
		} else {
			move *= walkSpeed;
		}
		if (move.sqrMagnitude == 0.0f) {
			return;
		}
		transform.forward = move.normalized;

		// Each axis moves on its own, so the thief slides along walls.
		Step(new Vector3(move.x * Time.deltaTime, 0.0f, 0.0f));
		Step(new Vector3(0.0f, 0.0f, move.z * Time.deltaTime));
	}

	private void Step(Vector3 step) {
		float distance = step.magnitude;
		if (distance == 0.0f) {
			return;
		}
		RaycastHit hit;
		if (Physics.Raycast(new Ray(transform.position, step / distance), out hit, distance + radius, 1 << LayerMask.NameToLayer("Walls"))) {
			return;
		}
		transform.position += step;
	}
}
