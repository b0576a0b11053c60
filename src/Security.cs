using System;
using UnityEngine;

/// <summary>
/// Base of the security kinds the editor places; its edit panel is a box with the kind's name
/// and a "Deselect" button.
/// </summary>
public class Security : MonoBehaviour, ISelectEditable {
	protected Action<ISelectEditable> changeSelectedDelegate;

	public virtual void DrawEditableGUI(LevelEditor levelEditor) {
		GUI.Box(GUIRectTracker.Instance.CreateRect(0, 100, 300, Screen.height - 200), GetType().Name);
		if (GUI.Button(new Rect(5, 120, 290, 40), "Deselect")) {
			changeSelectedDelegate(null);
		}
	}

	public virtual void SetSelected(bool isSelected) {
	}

	public void SetChangeSelectedDelegate(Action<ISelectEditable> del) {
		changeSelectedDelegate = del;
	}
}
