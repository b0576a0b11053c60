using UnityEngine;

/// <summary>
/// Draws the editing panel of the selected object, or the add-security menu when nothing is
/// selected. Selection changes go through ChangeSelection, which every selectable is handed.
/// </summary>
public class LevelEditorGUI : MonoBehaviour
{
	public LevelEditor levelEditor;
	
	private ISelectEditable selected;
	private DefaultSecurityMenu defaultSecurityMenu;
	
	void Awake()
	{
		defaultSecurityMenu = new DefaultSecurityMenu();
		defaultSecurityMenu.LevelEditorGUI = this;
		defaultSecurityMenu.SetChangeSelectedDelegate(ChangeSelection);
	}
	
	void OnGUI()
	{
		if(levelEditor == null)
		{
			levelEditor = GameManager.Instance.ActiveLevelEditor;
		}
		
		// A selected object that has been destroyed is no longer selected.
		if(selected is Object && (Object) selected == null)
		{
			selected = null;
		}
		
		if(selected != null)
		{
			selected.DrawEditableGUI(levelEditor);
		}
		else
		{
			defaultSecurityMenu.DrawEditableGUI(levelEditor);
		}
	}
	
	/// <summary>
	/// Deselects the old selection and selects the new one; null selects nothing.
	/// </summary>
	private void ChangeSelection(ISelectEditable newSelection)
	{
		if(selected != null && !(selected is Object && (Object) selected == null))
		{
			selected.SetSelected(false);
		}
		
		selected = newSelection;
		
		if(selected != null)
		{
			selected.SetChangeSelectedDelegate(ChangeSelection);
			selected.SetSelected(true);
		}
	}
}
