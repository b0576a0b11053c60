/*
 * Waits for a named game event sent by the MenuBox on the same object, then after timerDuration
 * seconds performs one action. The action opens a target box, closes it left, or fades the menu
 * out or in. Start registers the listener and disables the component; a matching event restarts
 * the count and enables it. Update counts up and disables the component again after acting.
 */
using System;
using UnityEngine;

public class MenuBoxEventTimer : MonoBehaviour, IGMEventListener
{
  private MenuBox menuBox;
  private float timer;

  public enum EventAction
  {
    OpenMenuBox,
    CloseMenuBoxLeft,
    MenuFadeOut,
    MenuFadeIn
  }
  public string eventType;
  public EventAction actionType;

  public float timerDuration = 3.0f;
  public Transform actionTarget;

  void Start()
  {
    menuBox = gameObject.GetComponent<MenuBox>();
    if (menuBox == null)
    {
      Debug.LogWarning("MenuBoxEventTimer: Attached to a GameObject without a MenuBox. Oops?");
      // Without a MenuBox the component removes itself, and OnDestroy still deregisters it.
      Destroy(this);
      return;
    }
    
    GameManager.Instance.RegisterIGMEventListener(this);
    this.enabled = false;
  }

  void OnDestroy () {
    GameManager.DeregisterIGMEventListener(this);
  }

  public void EventFired(GMEvent e)
  {
    // EventArgs[0] must be this object's own box, as in the arrival events MenuBox fires. A repeat
    // event restarts the count from zero.
    if (e.EventType == eventType && e.EventArgs[0] == menuBox)
    {
      timer = 0.0f;
      this.enabled = true;
    }
  }

  void Update()
  {
    // Uses scaled Time.deltaTime, so the count stalls while timeScale is 0, unlike MenuBox's
    // real-time slides.
    timer += Time.deltaTime;
    if (timer < timerDuration)
    {
      return; 
    }

    switch (actionType)
    {
      case EventAction.OpenMenuBox:
        if (actionTarget.gameObject.GetComponent<MenuBox>() == null)
        {
          Debug.LogError("MenuBoxEventTimer: OpenMenuBox target must have attaced MenuBox.");
          return;
        }
        actionTarget.gameObject.GetComponent<MenuBox>().SetBoxState(MenuBox.BoxState.Open);
        break;
      case EventAction.CloseMenuBoxLeft:
        if (actionTarget.gameObject.GetComponent<MenuBox>() == null)
        {
          Debug.LogError("MenuBoxEventTimer: CloseMenuBoxLeft target must have attaced MenuBox.");
          return;
        }
        actionTarget.gameObject.GetComponent<MenuBox>().SetBoxState(MenuBox.BoxState.ClosedLeft);
        break;
      case EventAction.MenuFadeIn:
        MenuFadeAnimator fa = GameObject.FindObjectOfType(typeof(MenuFadeAnimator)) as MenuFadeAnimator;
        if (fa != null)
        {
          fa.SetOpaque(false);
        }
        break;
      case EventAction.MenuFadeOut:
        MenuFadeAnimator fao = GameObject.FindObjectOfType(typeof(MenuFadeAnimator)) as MenuFadeAnimator;
        if (fao != null)
        {
          fao.SetOpaque(true);
        }
        break;
    }

    // The timer fires once and then waits until the event arrives again.
    this.enabled = false;
  }
}
