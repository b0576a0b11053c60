using UnityEngine;

/// <summary>
/// Fades the UIPanel on its object in and out on "UIPanel_FadeIn" / "UIPanel_FadeOut" events
/// naming the object. Uses real time, so it works while the game is paused.
/// </summary>
public class PanelFader : MonoBehaviour, IGMEventListener {
	public float fadeSpeed = 1.0f;

	private UIPanel panel;
	private int fadeDirection; // 1 fading in, -1 fading out, 0 still
	private bool fadeRequested;
	private float lastTime;

	// Registered from Awake to OnDestroy, so it hears events while its object is inactive.
	void Awake() {
		panel = GetComponent<UIPanel>();
		GameManager.Instance.RegisterIGMEventListener(this);
	}

	void Start() {
		// A panel built transparent starts hidden, unless a fade was asked for already.
		if (!fadeRequested && panel.alpha <= 0.0f) {
			gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}

	public void EventFired(GMEvent e) {
		if (e.EventArgs == null || e.EventArgs.Length == 0 || !(e.EventArgs[0] is string)
			|| (string)e.EventArgs[0] != gameObject.name) {
			return;
		}
		if (e.EventType == "UIPanel_FadeIn") {
			fadeRequested = true;
			fadeDirection = 1;
			lastTime = Time.realtimeSinceStartup;
			gameObject.SetActive(true);
		} else if (e.EventType == "UIPanel_FadeOut") {
			fadeRequested = true;
			fadeDirection = -1;
			lastTime = Time.realtimeSinceStartup;
			if (!gameObject.activeInHierarchy) {
				// An inactive object gets no Update, so it finishes at once.
				panel.alpha = 0.0f;
				FinishFadeOut();
			}
		}
	}

	void Update() {
		if (fadeDirection == 0) {
			return;
		}
		float now = Time.realtimeSinceStartup;
		float alpha = panel.alpha + fadeDirection * fadeSpeed * (now - lastTime);
		lastTime = now;
		panel.alpha = Mathf.Clamp01(alpha);
		if (fadeDirection > 0 && alpha >= 1.0f) {
			fadeDirection = 0;
		} else if (fadeDirection < 0 && alpha <= 0.0f) {
			FinishFadeOut();
		}
	}

	private void FinishFadeOut() {
		fadeDirection = 0;
		gameObject.SetActive(false);
		GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeOut_Complete", gameObject.name));
	}
}
