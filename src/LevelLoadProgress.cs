/*
 * Drives a UISlider from tile download events, showing loaded tiles as a fraction of the announced
 * total.
 */
using UnityEngine;

public class LevelLoadProgress : MonoBehaviour, IGMEventListener {
	UISlider slider;
	
	int tileCount;
	int completedTiles;
	
	// Use this for initialization
	void Start () {
		if (slider == null) {
			slider = GetComponent<UISlider>();
		}
		
		if (slider == null) {
			Debug.LogError("LevelLoadProgress attached to GameObject without UISlider component.");
			DestroyObject(this);
			return;
		}
		
		slider.sliderValue = 0.0f;
		
		GameManager.Instance.RegisterIGMEventListener(this);
	}
	
	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}
	
	public void EventFired(GMEvent e) {
		if (e.EventType == "TileDownloadsStarted") {
			// A new count is taken only from a single int argument. Otherwise the previous count
			// and progress remain.
			if (e.EventArgs.Length == 1 && e.EventArgs[0].GetType() == typeof(int)) {
				tileCount = (int)e.EventArgs[0];
				completedTiles = 0;
				slider.sliderValue = 0.0f;
				slider.ForceUpdate();
			}
		} else if (e.EventType == "TileLoaded") {
			completedTiles++;
			// For example, 12 loaded of 48 gives 0.25. The casts make this float division, not
			// integer division.
			slider.sliderValue = (float)completedTiles / (float)tileCount;
			// Forces the slider to update now rather than waiting for its next refresh.
			slider.ForceUpdate();
		}
	}
}
