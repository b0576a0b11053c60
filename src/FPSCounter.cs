/*
 * Shows the frame rate in the attached UILabel, coloured green, yellow or red by speed.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	private UILabel label;
	
	private void Awake()
	{
		label = gameObject.GetComponent<UILabel>();
		
		if (label == null) {
			Debug.LogError("FPSCounter attached to GameObject without UILabel component.");
			DestroyObject(this);
			return;
		}
	}
	
	// Update is called once per frame
	private void Update()
	{
		// A deltaTime of 0.02 s gives 50 fps, which shows yellow. The cast truncates, so 59.9
		// shows as 59.
		int fps = (int)(1.0f/Time.deltaTime);
		
		// Update the label.
		label.text = fps.ToString();
		label.color = (fps >= 60) ? Color.green : ((fps >= 30) ? Color.yellow : Color.red);
	}
}
