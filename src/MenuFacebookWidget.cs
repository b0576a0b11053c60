/*
 * Drives a Facebook status panel and a privacy-policy panel that slide in and out sideways in
 * response to game events. EventFired only flips the mainWidgetOpen and privacyOpen flags and
 * updates the frame sprite and labels. Update eases both panels toward those flags on real time,
 * so they move while the game is paused. On Ouya, shoulder buttons and an axis stand in for
 * clicks, and a pending web request, when one exists, fills the policy date into the prompt.
 */
using System;
using UnityEngine;

public class MenuFacebookWidget : MonoBehaviour, IGMEventListener
{
  public bool mainWidgetOpen = true;
  private float prevRealTimeSinceStartup;
  public UISprite box;
  public string loggedOutSpriteName = "windowframe_red";
  public string loggedInSpriteName = "windowframe_green";
  public UILabel nameLabel;
  public UILabel buttonLabel;
  private bool privacyOpen = false;
  private float openX;
  private float closedX;
  private float mainWidgetOpenLerp = 0.0f;
  private float privacyOpenLerp = 0.0f;
  public GameObject privacyGroup;
  public UILabel privacyPromptText;
  private WWW privacyPolicyDateGrabber;

  void Start() 
	{
    // Outside iOS, Android and the desktop editors the whole object is destroyed before it
    // registers for events.
    if (Application.platform != RuntimePlatform.IPhonePlayer && 
        Application.platform != RuntimePlatform.Android && 
        Application.platform != RuntimePlatform.WindowsEditor && 
        Application.platform != RuntimePlatform.OSXEditor)
    {
      Destroy(gameObject);
      return;
    }

    GameManager.Instance.RegisterIGMEventListener(this);

    if (!UCFacebook.Instance.LoggedIn)
    {
      nameLabel.text = "[Not logged in]";
      buttonLabel.text = "Log in";
      box.spriteName = loggedOutSpriteName;
    }
    else
    {
      nameLabel.text = UCFacebook.Instance.Name;
      buttonLabel.text = "Log out";
      box.spriteName = loggedInSpriteName;
    }

    openX = 0.0f;
    // Both panels rest at x = 0 when open and at x = -440 when closed.
    closedX = -440.0f;

    // The lerps start at their end values, so the panels appear in place without sliding on the
    // first frame.
    mainWidgetOpenLerp = mainWidgetOpen ? 1 : 0;
    privacyOpenLerp = privacyOpen ? 1 : 0;
	}

  void OnDestroy()
  {
    GameManager.DeregisterIGMEventListener(this);
  }

  /// <summary>
  /// Restarts the real-time delta so the first frame after enabling does not count the time away.
  /// </summary>
  void OnEnable()
  {
    prevRealTimeSinceStartup = Time.realtimeSinceStartup;
  }
  
  private void Update()
  {
    if (MasterThiefUtility.IsPlatformOuya())
    {
      CheckOuyaButtons();
    }

    float deltaTime = Time.realtimeSinceStartup - prevRealTimeSinceStartup;
    prevRealTimeSinceStartup = Time.realtimeSinceStartup;

    // At a rate of 3 per second a full slide takes about a third of a second, and clamping holds
    // the value at 0 or 1 once it is reached.
    mainWidgetOpenLerp += deltaTime * (mainWidgetOpen ? 3 : -3);
    mainWidgetOpenLerp = Mathf.Clamp01(mainWidgetOpenLerp);

    Vector3 newPos = transform.localPosition;
    newPos.x = Mathf.SmoothStep(closedX, openX, mainWidgetOpenLerp);
    transform.localPosition = newPos;

    privacyOpenLerp += deltaTime * (privacyOpen ? 3 : -3);
    privacyOpenLerp = Mathf.Clamp01(privacyOpenLerp);

    Vector3 newPrivacyPos = privacyGroup.transform.localPosition;
    newPrivacyPos.x = Mathf.SmoothStep(closedX, openX, privacyOpenLerp);
    privacyGroup.transform.localPosition = newPrivacyPos;

    if (privacyPolicyDateGrabber != null)
    {
      HandlePrivacyPolicyDate();
    }
  }

  private void CheckOuyaButtons()
  {
    if (Input.GetButtonDown("Ouya_LB"))
    {
      // Fired through the event system, so EventFired toggles the panel just as the on-screen
      // button does.
      GameManager.Instance.FireEventWithName("PrivacyPolicyToggle");
    }
    if (privacyOpen)
    {
      // The axis is read as a level rather than a press, so the page opens on each frame the axis
      // stays above 0.5.
      if (Input.GetAxis("Joy1 Axis 5") > 0.5f)
      {
        Application.OpenURL("http://studio.example/masterthief/mt-privacypolicy.html");
      }
      if (Input.GetButtonDown("Ouya_RB"))
      {
        GameManager.Instance.FireEventWithName("PrivacyPolicyAgreed");
      }
    }
  }

  private void HandlePrivacyPolicyDate()
  {
    // The error check comes before isDone, so a failed request ends the wait with "today."
    // appended to the existing prompt.
    if (privacyPolicyDateGrabber.error != null)
    {
      privacyPromptText.text += "today.";
      privacyPolicyDateGrabber = null;
    }
    else if (privacyPolicyDateGrabber.isDone)
    {
      privacyPromptText.text = "By logging in to Facebook though Master Thief you are agreeing to the privacy policy, last updated " + privacyPolicyDateGrabber.text + ".";
      privacyPolicyDateGrabber = null;
    }
  }
  
  public void EventFired(GMEvent e)
  {
    if(e.EventType == "FacebookLoggedIn")
    {
      box.spriteName = loggedInSpriteName;
      // This is a placeholder until FacebookIdUpdated supplies the real name.
      nameLabel.text = "[Logged in...]";
      buttonLabel.text = "Log out";
    }
    else if(e.EventType == "FacebookLoggedOut")
    {
      box.spriteName = loggedOutSpriteName;
      nameLabel.text = "[Not logged in]";
      buttonLabel.text = "Log in";
    }
    else if(e.EventType == "FacebookIdUpdated") 
    {
      nameLabel.text = UCFacebook.Instance.Name;
    }
    else if(e.EventType == "ResumeLevel")
    {
      mainWidgetOpen = false;
    }
    else if(e.EventType == "RestartLevel")
    {
      mainWidgetOpen = false;
    }
    else if(e.EventType == "PauseLevel")
    {
      mainWidgetOpen = true;
      // Closing the privacy panel also restores the button label, which reads Cancel while the
      // panel is open.
      if (privacyOpen) buttonLabel.text = "Log in";
      privacyOpen = false;
    }
    else if (e.EventType == "LevelWon")
    {
      mainWidgetOpen = true;
    }
    else if (e.EventType == "FacebookWidgetClose")
    {
      mainWidgetOpen = false;
      if (privacyOpen) buttonLabel.text = "Log in";
      privacyOpen = false;
    }
    else if (e.EventType == "MenuBoxOpened" && ((e.EventArgs[0] as MenuBox).gameObject.name == "TopLevelBox"))
    {
      mainWidgetOpen = true;
    }
    else if (e.EventType == "PrivacyPolicyToggle")
    {
      privacyOpen = !privacyOpen;
      buttonLabel.text = privacyOpen ? "Cancel" : "Log in";
    }
    else if (e.EventType == "PrivacyPolicyAgreed")
    {
      privacyOpen = false;
      // An in-progress label shows until a FacebookLoggedIn or FacebookLoggedOut event replaces
      // it.
      buttonLabel.text = "...";
    }
    else if (e.EventType == "LevelBoxPlayButtonPressed")
    {
      if (privacyOpen) buttonLabel.text = "Log in";
      privacyOpen = false;
      mainWidgetOpen = false;
    }
  }
}
