using System;

/// <summary>
/// Something the level editor can select; while selected it draws its own edit panel.
/// </summary>
public interface ISelectEditable {
	void DrawEditableGUI(LevelEditor levelEditor);
	void SetSelected(bool isSelected);
	void SetChangeSelectedDelegate(Action<ISelectEditable> del);
}
