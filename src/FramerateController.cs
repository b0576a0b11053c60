/*
 * Sets a 60 fps target once at load, then destroys its own object.
 */
using UnityEngine;

public class FramerateController : MonoBehaviour {
	void Awake() {
		Application.targetFrameRate = 60;
		Destroy(gameObject);
	}
}
