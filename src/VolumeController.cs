/*
 * Keeps one persistent VolumeController that restores the saved mute state at startup, toggles it
 * with the M key, and stores it in PlayerPrefs.
 */
using UnityEngine;

public class VolumeController : MonoBehaviour 
{
	void Awake()
	{
		VolumeController[] objs = FindObjectsOfType(typeof(VolumeController)) as VolumeController[];
		if (objs.Length > 1)
		{
			// Destroy(this) removes only this component, not its GameObject.
			Destroy(this);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		}
		
		// Audio Listener default volume is 1.
		if (PlayerPrefs.HasKey("muted"))
		{
			int newVol;
			if (PlayerPrefs.GetInt("muted") == 0)
			{
				newVol = 1;
			}
			else
			{
				newVol = 0;
			}
			
			AudioListener.volume = newVol;
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.M))
		{
			AudioListener.volume = (AudioListener.volume > 0.0f) ? 0 : 1;
			PlayerPrefs.SetInt("muted", (AudioListener.volume > 0.0f) ? 0 : 1);
		}
	}
}
