/*
 * Performs one configured menu action when clicked. It can move from its enclosing MenuBox to
 * another box, load a scene by name, store a selected level, or load the stored level. Awake finds
 * the enclosing box once by walking up from this object. Selecting and loading a level communicate
 * only through the selected_level and gui_level_name preferences and a level_selected event.
 */
using System;
using UnityEngine;

public class MenuBoxButton : MonoBehaviour
{
  public enum Action
  {
    OpenMenuBox,
    LoadLevelByName,
    SelectLevel,
    LoadSelectedLevel
  }

  private MenuBox menuBox;

  public MenuBoxButton.Action actionType;
  public string actionArgumentString;
  public int actionArgumentInt;
  public Transform actionTarget;

  void Awake()
  {
    menuBox = FindMenuBox();
    if (menuBox == null)
    {
      Debug.LogError("MenuBoxButton: MenuBoxButton is not a child of a MenuBox. No good will come of this...");
    }
  }

  public void OnClick()
  {
    switch(actionType)
    {
      case MenuBoxButton.Action.OpenMenuBox:
        PerformOpenMenuBoxAction();
        break;
      case MenuBoxButton.Action.LoadLevelByName:
        PerformLoadLevelByNameAction();
        break;
      case MenuBoxButton.Action.LoadSelectedLevel:
        PerformLoadSelectedLevelAction();
        break;
      case MenuBoxButton.Action.SelectLevel:
        PerformSelectLevelAction();
        break;
    }
  }

  private void PerformOpenMenuBoxAction()
  {
    if (menuBox == null)
    {
      Debug.LogError("MenuBoxButton: Requires a menuBox to perform this action.");
      return;
    }

    MenuBox openMenu = actionTarget.GetComponent<MenuBox>();
    if (openMenu == null)
    {
      Debug.LogError("MenuBoxButton: Requires a target with an attached MenuBox to perform this action.");
      return;
    }
    // Removes the current box's pending OpenMenuBox timers so a timer cannot open a different box
    // after this choice.
    MenuBoxEventTimer[] allTimers = menuBox.gameObject.GetComponents<MenuBoxEventTimer>();
    for (int i = 0; i < allTimers.Length; i++ )
    {
      if(allTimers[i].actionType == MenuBoxEventTimer.EventAction.OpenMenuBox)
      {
        Destroy(allTimers[i]);
      }
    }
    menuBox.OpenOtherMenuBox(openMenu);
  }

  private void PerformLoadLevelByNameAction()
  {
    if (actionArgumentString == null || actionArgumentString.Length == 0)
    {
      Debug.LogError("MenuBoxButton: Requires the name of a level to load to perform this action.");
      return;
    }
    Application.LoadLevel(actionArgumentString);
  }

  private void PerformLoadSelectedLevelAction()
  {
    // The default of -1 means nothing has been selected; any negative stored value is refused.
    int selectedLevel = PlayerPrefs.GetInt("selected_level", -1);
    if (selectedLevel < 0)
    {
      Debug.LogError("MenuBoxButton: Can not load selected level as no level is selected.");
      return;
    }

    // The loader fades the menu out over one second and then loads the level, while the current
    // box slides off to the left.
    MenuLevelLoader mll = this.gameObject.AddComponent<MenuLevelLoader>();
    mll.LoadLevelWithDelay(selectedLevel, 1.0f);

    menuBox.SetBoxState(MenuBox.BoxState.ClosedLeft);
  }

  private void PerformSelectLevelAction()
  {
    PlayerPrefs.SetInt("selected_level", actionArgumentInt);
    // The level name comes from the first UILabel on this button or its children; without one, the
    // previously stored name is deleted.
    UILabel label = this.GetComponentInChildren<UILabel>();
    if (label != null)
    {
      PlayerPrefs.SetString("gui_level_name", label.text);
    }
    else
    {
      PlayerPrefs.DeleteKey("gui_level_name");
    }
    GameManager.Instance.FireEvent(new GMEvent("level_selected"));
  }

  private MenuBox FindMenuBox()
  {
    // Returns the nearest MenuBox, starting with this object itself.
    for (Transform t = transform; t != null; t = t.parent)
    {
      MenuBox mb = t.gameObject.GetComponent<MenuBox>();
      if (mb != null)
      {
        return mb;
      }
    }
    return null;
  }
}
