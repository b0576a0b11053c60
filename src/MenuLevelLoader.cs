using UnityEngine;

/// <summary>
/// Fades the menu out, then after the delay stores the level as play_levelid and loads the level player scene.
/// </summary>
public class MenuLevelLoader : MonoBehaviour
{
  private bool go;
  private float loadDelay = 1.0f;
  private int levelId = -1;

  public void LoadLevelWithDelay(int levelId, float delay)
  {
    loadDelay = delay;
    MenuFadeAnimator fa = GameObject.FindObjectOfType(typeof(MenuFadeAnimator)) as MenuFadeAnimator;
    if (fa != null)
    {
      // The fade length is matched to the delay so the screen is black at load time.
      fa.fadeDuration = loadDelay;
      fa.SetOpaque(true);
    }

    this.levelId = levelId;
    go = true;
  }

	// Update is called once per frame
	void Update () {
    if (!go)
    {
      return;
    }
    // Scaled time, so loading stalls while timeScale is 0.
    loadDelay -= Time.deltaTime;

    if (loadDelay <= 0.0f)
    {
      PlayerPrefs.SetInt("play_levelid", levelId);
      Application.LoadLevel("LevelPlayer_Promo");
    }
	}
}
