using UnityEngine;

/// <summary>
/// Draws the editing panel of the selected object, or the add-security menu when nothing is
/// selected. Selection changes go through ChangeSelection, which every selectable is handed.
/// </summary>
public class LevelEditorGUI : MonoBehaviour
{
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
		ISelectEditable panel = selected != null ? selected : defaultSecurityMenu;
		panel.DrawEditableGUI(GameManager.Instance.ActiveLevelEditor);
	}
	
	/// <summary>
	/// Deselects the old selection and selects the new one; null selects nothing.
	/// </summary>
	private void ChangeSelection(ISelectEditable newSelection)
	{
		if(selected != null)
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
