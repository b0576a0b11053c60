/*
 * Fades a black sprite toward opaque or transparent at 1/fadeDuration alpha per second of scaled
 * time, and hides the sprite's object once it is fully transparent. SetOpaque picks the direction
 * and shows the object again.
 */
using UnityEngine;

public class MenuFadeAnimator : MonoBehaviour
{
  public UISprite blackSprite;
  private bool opaque = true;
  public float fadeDuration = 1;
  
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
    // For example, fadeDuration 2 changes alpha by 0.5 per second; clamping keeps it within 0 to
    // 1.
    blackSprite.alpha += Time.deltaTime / fadeDuration * (opaque ? 1 : -1);
    blackSprite.alpha = Mathf.Clamp01(blackSprite.alpha);

    if (blackSprite.alpha <= 0.0f)
    {
      blackSprite.gameObject.active = false;
    }
	}

  public void SetOpaque(bool newOpaque)
  {
    opaque = newOpaque;
    blackSprite.gameObject.active = true;
  }
}
