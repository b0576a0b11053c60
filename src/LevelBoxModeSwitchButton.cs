/*
 * Toggles the centered level box between showing high scores and not, and keeps a sprite in step
 * with that state. Start hooks the group's recenter-beginning callback and OnDestroy unhooks it,
 * so the icon is refreshed each time recentering starts. On Ouya, the Fire3 button stands in for a
 * click.
 */
using UnityEngine;

public class LevelBoxModeSwitchButton : MonoBehaviour
{
  public LevelBoxGroup levelBoxGroup;
  public UISprite sprite;
	
	private void Start()
	{
    levelBoxGroup.uiCenterOnChild.customOnRecenterBeginning += OnRecenterBeginning;
	}

  private void OnDestroy()
  {
    levelBoxGroup.uiCenterOnChild.customOnRecenterBeginning -= OnRecenterBeginning;

  }
	
	private void Update () {
    if (MasterThiefUtility.IsPlatformOuya() && Input.GetButtonDown("Fire3"))
    {
      OnClick();
    }
	}

  private void OnClick()
  {
    if (levelBoxGroup.CenteredLevelBox != null)
    {
      levelBoxGroup.ShowHighScoresInClosestLevelBox(!levelBoxGroup.CenteredLevelBox.ShowingHighScores);
      // CenteredLevelBox is read again after the toggle, so the icon shows the state that was
      // actually set.
      SetSprite(levelBoxGroup.CenteredLevelBox != null && levelBoxGroup.CenteredLevelBox.ShowingHighScores);
    }
  }

  private void OnRecenterBeginning(GameObject newCenteredObject)
  {
    // The argument is not used; the icon follows whatever CenteredLevelBox reports when
    // recentering begins.
    SetSprite(levelBoxGroup.CenteredLevelBox != null && levelBoxGroup.CenteredLevelBox.ShowingHighScores);
  }

  private void SetSprite(bool isShowingHighScores)
  {
    sprite.spriteName = isShowingHighScores ? "infoicon" : "worldicon";
  }
}
