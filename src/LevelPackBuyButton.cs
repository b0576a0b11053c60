/*
 * Starts a level-pack purchase through the nearest LevelPackPurchaseBox above this object. The
 * click disables the button and registers for game events. An InAppPurchaseCancelled event then
 * re-enables the button and deregisters the listener.
 */
using UnityEngine;

public class LevelPackBuyButton : MonoBehaviour, IGMEventListener
{
  private LevelPackPurchaseBox levelPackBox;
  private float enableTime;
	
	private void Start()
	{
    // The walk stops at the first match, so the nearest box, starting with this object itself, is
    // used.
    for (Transform t = transform; t != null; t = t.parent)
    {
      LevelPackPurchaseBox _tLLevelPackPurchaseBox = t.GetComponent<LevelPackPurchaseBox>();
      
      if (_tLLevelPackPurchaseBox != null)
      {
        levelPackBox = _tLLevelPackPurchaseBox;
        return;
      }
    }
	}

  private void OnClick()
  {
    levelPackBox.PurchaseButtonPressed();
    UIButton uiButton = this.GetComponent<UIButton>();
    if (uiButton != null)
    {
      uiButton.isEnabled = false;
    }
    // The listener is registered only after a click, and EventFired removes it again on
    // cancellation.
    GameManager.Instance.RegisterIGMEventListener(this);
  }

  public void EventFired(GMEvent e)
  {
    if (e.EventType == "InAppPurchaseCancelled")
    {
      UIButton uiButton = this.GetComponent<UIButton>();
      if (uiButton != null)
      {
        uiButton.isEnabled = true;
      }
      GameManager.DeregisterIGMEventListener(this);
    }
  }
}
