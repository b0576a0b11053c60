/*
 * Starts loading the level of the LevelBox found on this object or one of its ancestors when
 * clicked.
 */
using UnityEngine;

public class LevelBoxPlayButton : MonoBehaviour
{
  LevelBox levelBox;
  LevelBoxGroup levelBoxGroup;

  void Start () 
  {
    // The walk goes all the way to the root, so if several ancestors match, the highest one wins
    // because later finds overwrite earlier ones.
    for (Transform t = transform; t != null; t = t.parent)
    {
      LevelBox foundLevelBox = t.GetComponent<LevelBox>();
      LevelBoxGroup foundLevelBoxGroup = t.GetComponent<LevelBoxGroup>();
      
      if (foundLevelBox != null)
      {
        levelBox = foundLevelBox;
      }
      if (foundLevelBoxGroup != null)
      {
        levelBoxGroup = foundLevelBoxGroup;
      }
    }
  }

  private void OnClick()
  {
    levelBox.StartLoadLevel();
  }

  private void OnSelect(bool selected)
  {
    if (selected)
    {
    }
  }
}
