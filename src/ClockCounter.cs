/*
 * Shows the active level player's timer in the attached UILabel each frame, or 00:00.00 when no
 * level player exists.
 */
using System;
using UnityEngine;

public class ClockCounter : MonoBehaviour
{
	private UILabel label;

	private void Awake()
	{
		label = gameObject.GetComponent<UILabel>();

		if (label == null) {
			Debug.LogError("ClockCounter attached to GameObject without UILabel component.");
			DestroyObject(this);
			return;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// Update the label.
		var rawTime = GameManager.Instance.ActiveLevelPlayer != null
			? GameManager.Instance.ActiveLevelPlayer.Timer.Time
			: 0.0f;
		var span = TimeSpan.FromSeconds(rawTime);
		// A time of 75.437 s gives span 1 min, 15 s, 437 ms, which shows as "01:15.43". Hours are
		// not shown, so 3700 s reads "01:40.00".
		label.text = string.Format("{0:00}:{1:00}.{2:00}", span.Minutes, span.Seconds, span.Milliseconds/10);
	}
}
