/*
 * Toggles between the level info group and the high score group, setting the sprite to the icon of
 * the other view.
 */
using UnityEngine;

public class LevelInfoGUIModeSwitchButton : MonoBehaviour {
	public GameObject infoGroup;
	public GameObject highScoresGroup;
	public UISprite sprite;
	
	void OnClick() {
		if (infoGroup.active) {
			// Switch to high scores
			infoGroup.SetActiveRecursively(false);
			highScoresGroup.SetActiveRecursively(true);
			// The icon shows the view that the next click returns to.
			sprite.spriteName = "infoicon";
		} else {
			// Switch back to info
			highScoresGroup.SetActiveRecursively(false);
			infoGroup.SetActiveRecursively(true);
			sprite.spriteName = "worldicon";
		}
	}
}
