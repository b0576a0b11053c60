/*
 * Slides a menu panel between an off-screen right, a centred and an off-screen left position,
 * timed on real time so it still moves while timeScale is 0. SetBoxState records the start and
 * target positions, resets the lerp and enables the component. UpdateAnimation then eases toward
 * the target and, on arrival, fires an arrival event. A box that arrives closed disables itself
 * and opens any box queued by OpenOtherMenuBox. Boxes can also open or close on named game events,
 * go back on Fire2, or be skipped.
 */
using System;
using UnityEngine;

public class MenuBox : MonoBehaviour, IGMEventListener
{
  public enum BoxState
  {
    ClosedRight,
    Open,
    ClosedLeft
  }
  /// <summary>
  /// Every started box is added in Start and removed in OnDestroy.
  /// </summary>
  private static System.Collections.Generic.List<MenuBox> sharedBoxList = null;
  /// <summary>
  /// Holds the GameObject names of autoSkipOnRepeat boxes that have already opened once; the list
  /// is static, so all instances share it while the app runs.
  /// </summary>
  private static System.Collections.Generic.List<string> skipList;
  public float lerpSpeed = 1.0f;
  public float width = 300.0f;

  // Cache to calculate real delta time, since timeScale == 0 might be set at times
  private float prevRealTimeSinceStartup;
  private BoxState currentBoxState = BoxState.ClosedRight;
  public BoxState initialBoxState = BoxState.ClosedRight;

  public UIButton defaultButton;

  private Vector3 posClosedRight;
  private Vector3 posOpen;
  private Vector3 posClosedLeft;
  private Vector3 aniTgtPos;
  private Vector3 aniStartPos;
  private float aniLerp;
  public float aniDelay = 0.0f;
  private bool aniCompleted;

  public bool skippable = false;
  public bool autoSkipOnRepeat = false;

  public string openOnEvent;
  public string closeOnEvent;
	
  /// <summary>
  /// The box to open once this one finishes closing; OpenOtherMenuBox sets it and it is cleared
  /// after use.
  /// </summary>
  private MenuBox openTarget;

  public MonoBehaviour runBehaviour;

  public MenuBox backBox;

  void Start () {

    if (sharedBoxList == null)
    {
      sharedBoxList = new System.Collections.Generic.List<MenuBox>();
    }
    sharedBoxList.Add(this);

    // Off-screen x is 384 times the aspect ratio plus half the box width, plus 10%. For example,
    // 16:9 with width 300 gives (682.67 + 150) * 1.1 ≈ 915.9.
    posClosedRight = new Vector3((384.0f * ((float)Screen.width / Screen.height) + width / 2.0f) * 1.1f, 0.0f, 0.0f);
    posOpen = new Vector3(0.0f, 0.0f, 0.0f);
    posClosedLeft = new Vector3(-(384.0f * ((float)Screen.width / Screen.height) + width / 2.0f) * 1.1f, 0.0f, 0.0f);
    // The box starts parked on the right, matching the ClosedRight default of currentBoxState, so
    // the first SetBoxState animates from there.
    transform.position = posClosedRight;

    SetBoxState(initialBoxState);

    if ((openOnEvent != null && openOnEvent.Length > 0) || (closeOnEvent != null && closeOnEvent.Length > 0))
    {
      GameManager.Instance.RegisterIGMEventListener(this);
    }

    // This undoes the enabling done by SetBoxState, so a box that does not start open stays parked
    // without animating or firing an arrival event.
    if (initialBoxState != BoxState.Open)
    {
      this.enabled = false;
    }

    prevRealTimeSinceStartup = Time.realtimeSinceStartup;
  }

  void OnDestroy()
  {
    sharedBoxList.Remove(this);

    if ((openOnEvent != null && openOnEvent.Length > 0) || (closeOnEvent != null && closeOnEvent.Length > 0))
    {
      GameManager.DeregisterIGMEventListener(this);
    }
  }

  void OnEnable()
  {
    // Reset cache if disabled
    prevRealTimeSinceStartup = Time.realtimeSinceStartup;
  }

  public void EventFired(GMEvent e)
  {
    if (openOnEvent != null && e.EventType == openOnEvent)
    {
      // Resetting the state first makes opening always slide in from the right, whatever side the
      // box was on.
      currentBoxState = BoxState.ClosedRight;
      SetBoxState(BoxState.Open);
    }
    else if (closeOnEvent != null && e.EventType == closeOnEvent)
    {
      // The close event is ignored unless the box is currently open.
      if (currentBoxState == BoxState.Open)
      {
        SetBoxState(BoxState.ClosedLeft);
      }
    }
  }

  void Update () {

    UpdateAnimation();
    CheckBackButton();

  }

  private void UpdateAnimation()
  {
    float deltaTime = Time.realtimeSinceStartup - prevRealTimeSinceStartup;
    // The previous time advances every frame, including during the delay, so each delta covers
    // only one frame.
    prevRealTimeSinceStartup = Time.realtimeSinceStartup;

    // aniDelay only ever counts down, so once it reaches zero or below, later transitions start
    // without delay.
    if (aniDelay > 0)
    {
      aniDelay -= deltaTime;
      return;
    }

    if (skippable && Input.anyKeyDown)
    {
      Skip();
    }
    // With lerpSpeed 1 a slide takes one second; with 2 it takes half a second.
    aniLerp += deltaTime * lerpSpeed;

    // Clamping holds the box at the target once it is reached and lets the value pushed past 1 by
    // Skip land exactly on it.
    aniLerp = Mathf.Clamp01(aniLerp);

    Vector3 newPosition = new Vector3(Mathf.SmoothStep(aniStartPos.x, aniTgtPos.x, aniLerp), Mathf.SmoothStep(aniStartPos.y, aniTgtPos.y, aniLerp), Mathf.SmoothStep(aniStartPos.z, aniTgtPos.z, aniLerp));
    transform.localPosition = newPosition;

    // aniCompleted makes the arrival event fire only once per transition.
    if (aniLerp >= 1.0f && !aniCompleted)
    {
      aniCompleted = true;
      switch (currentBoxState)
      {
        case BoxState.ClosedRight:
          GameManager.Instance.FireEventWithName("MenuBoxClosedRight", this);
          this.enabled = false;
          // Chaining: the queued box starts opening only after this one has finished closing.
          if (openTarget != null)
          {
            openTarget.SetBoxState(BoxState.Open);
            openTarget = null;
          }
          break;
        case BoxState.Open:
          GameManager.Instance.FireEventWithName("MenuBoxOpened", this);
          break;
        case BoxState.ClosedLeft:
          GameManager.Instance.FireEventWithName("MenuBoxClosedLeft", this);
          this.enabled = false;
          if (openTarget != null)
          {
            openTarget.SetBoxState(BoxState.Open);
            openTarget = null;
          }
          break;
      }
    }
  }

  private void CheckBackButton()
  {
    // Going back removes this box's pending OpenMenuBox timers so they cannot open another box
    // afterwards.
    if(Input.GetButtonDown("Fire2") && backBox != null)
    {
      MenuBoxEventTimer[] allTimers = gameObject.GetComponents<MenuBoxEventTimer>();
      for (int i = 0; i < allTimers.Length; i++)
      {
        if (allTimers[i].actionType == MenuBoxEventTimer.EventAction.OpenMenuBox)
        {
          Destroy(allTimers[i]);
        }
      }

      OpenOtherMenuBox(backBox);
    }
  }

  public void Skip ()
  {
    if (!skippable)
    {
      Debug.Log("MenuBox: Attempting to skip non-skippable box.");
      return;
    }
    // Removes pending CloseMenuBoxLeft timers because Skip closes the box left itself.
    MenuBoxEventTimer[] allTimers = gameObject.GetComponents<MenuBoxEventTimer>();
    for (int i = 0; i < allTimers.Length; i++)
    {
      if (allTimers[i].actionType == MenuBoxEventTimer.EventAction.CloseMenuBoxLeft)
      {
        Destroy(allTimers[i]);
      }
    }
    SetBoxState(BoxState.ClosedLeft);
    // Pushes the lerp to 1 or beyond, so the next update after any delay jumps straight to the
    // left position and fires MenuBoxClosedLeft.
    aniLerp += 1.0f;
  }

  public void SetBoxState(BoxState newBoxState)
  {

    // The start is the resting position of the previous state, not the on-screen position, so
    // interrupting a slide makes the box jump to that resting point.
    switch (currentBoxState)
    {
      case BoxState.ClosedRight:
        aniStartPos = posClosedRight;
        break;
      case BoxState.Open:
        aniStartPos = posOpen;
        break;
      case BoxState.ClosedLeft:
        aniStartPos = posClosedLeft;
        break;
    }

    switch (newBoxState)
    {
      case BoxState.ClosedRight:
        aniTgtPos = posClosedRight;
        if (runBehaviour != null)
        {
          runBehaviour.enabled = false;
        }
        break;
      case BoxState.Open:
        aniTgtPos = posOpen;
        if (MasterThiefUtility.UsingGamepad())
        {
          // With a gamepad, focus moves to the default button, or to nothing if none is set.
          UICamera.selectedObject = defaultButton != null ? defaultButton.gameObject : null;
        }
        if (runBehaviour != null)
        {
          runBehaviour.enabled = true;
        }
        break;
      case BoxState.ClosedLeft:
        aniTgtPos = posClosedLeft;
        if (runBehaviour != null)
        {
          runBehaviour.enabled = false;
        }
        break;
    }

    aniLerp = 0.0f;
    aniCompleted = false;

    currentBoxState = newBoxState;

    // Enabled so Update runs the slide; UpdateAnimation disables the box again when it arrives
    // closed.
    this.enabled = true;

    // The second and later openings of a box with the same name are skipped at once, closing it
    // left; Skip only acts if skippable is also set.
    if (autoSkipOnRepeat && newBoxState == BoxState.Open)
    {
      if (skipList == null)
      {
        skipList = new System.Collections.Generic.List<string>();
      }
      if (skipList.Contains(this.gameObject.name))
      {
        Skip();
      }
      else
      {
        skipList.Add(this.gameObject.name);
      }
    }
  }

  public BoxState GetBoxState()
  {
    return currentBoxState;
  }

  /// <summary>
  /// When the other box is parked on the left, this one exits right while the other returns from
  /// the left, as when going back. Otherwise this one exits left and the other comes in from its
  /// own side.
  /// </summary>
  public void OpenOtherMenuBox(MenuBox other)
  {
    openTarget = other;
    if(other.GetBoxState() == MenuBox.BoxState.ClosedLeft)
      SetBoxState(BoxState.ClosedRight);
    else
      SetBoxState(BoxState.ClosedLeft);
  }
}
