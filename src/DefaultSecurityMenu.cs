/*
 * Draws the level editor's Add Security panel: each add button asks the LevelEditor for a new
 * guard, camera, motion sensor or pressure sensor and passes it to the selection callback, while
 * Patrol View hides the LevelEditorGUI and shows a FullLevelViewer until its back button is
 * pressed.
 */
using System;
using UnityEngine;

/// <summary>
/// Class used to add security assets.
/// </summary>
public class DefaultSecurityMenu : ISelectEditable {
	
	private LevelEditorGUI levelEditorGUI;
	private Action<ISelectEditable> changeSelectableCallback;
	
	public LevelEditorGUI LevelEditorGUI {
		get { return levelEditorGUI; }
		set { levelEditorGUI = value; }
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void DrawEditableGUI(LevelEditor levelEditor) {
		GUI.Box(GUIRectTracker.Instance.CreateRect(0, 100, 300, Screen.height - 200), "Add Security");
		
		// Buttons stack down from 120 in steps of 45 (40 high plus a 5 margin), so their tops fall
		// at 120, 165, 210, 255 and 300; each is 290 wide, inset 5 from the 300-wide box.
		float curY = 120;
		float margin = 5;
		float btnHeight = 40;
		float btnBuffer = 5;
		
		if (GUI.Button(new Rect(btnBuffer, curY, 300 - btnBuffer * 2, btnHeight), "Add Guard")) {
			Guard guard = levelEditor.AddGuard();
			changeSelectableCallback(guard);
		}
		curY += btnHeight + margin;
		
		if (GUI.Button(new Rect(btnBuffer, curY, 300 - btnBuffer * 2, btnHeight), 
		               "Add Security Camera")) {
			SecurityCamera sc = levelEditor.AddSecurityCamera();
			changeSelectableCallback(sc);
		}
		curY += btnHeight + margin;
		
		if (GUI.Button(new Rect(btnBuffer, curY, 300 - btnBuffer * 2, btnHeight), 
		               "Add Motion Sensor")) {
			MotionSensor ms = levelEditor.AddMotionSensor();
			changeSelectableCallback(ms);
		}
		curY += btnHeight + margin;
		
		if (GUI.Button(new Rect(btnBuffer, curY, 300 - btnBuffer * 2, btnHeight),
		               "Add Pressure Sensor")) {
			PressureSensor ps = levelEditor.AddPressureSensor();
			changeSelectableCallback(ps);
		}
		curY += btnHeight + margin;
		
		if (GUI.Button(new Rect(btnBuffer, curY, 300 - btnBuffer * 2, btnHeight), "Patrol View")) {
			SwitchToFullLevelView();
		}
	}
	
	/// <summary>
	/// Switches to viewing the full level.
	/// </summary>
	private void SwitchToFullLevelView() {
		
		// turn off level editor GUI
		levelEditorGUI.enabled = false;
		
		GameObject fullLevelViewerGameObj = new GameObject();
		fullLevelViewerGameObj.transform.parent = levelEditorGUI.transform.parent;
		FullLevelViewer fullLevel = fullLevelViewerGameObj.AddComponent<FullLevelViewer>();
		// The handler captures the new GameObject, so pressing back re-enables the editor GUI and
		// removes that viewer object, deactivating it before Destroy takes effect.
		fullLevel.OnBackButtonPressed += delegate(FullLevelViewer flViewer) {
			// turn on level editor GUI
			levelEditorGUI.enabled = true;
			
			// destroy FullLevelViewer gameobj
			if (fullLevelViewerGameObj != null) {
				fullLevelViewerGameObj.SetActiveRecursively(false);
				UnityEngine.Object.Destroy(fullLevelViewerGameObj);
			}
		};
	}
	
	#region ISelectEditable implementation
	public void SetSelected(bool isSelected) {
	}

	/// <summary>
	/// Each add button invokes this callback with the object it created, so it must be set before
	/// DrawEditableGUI handles a click.
	/// </summary>
	public void SetChangeSelectedDelegate(Action<ISelectEditable> del) {
		this.changeSelectableCallback = del;
	}
	#endregion
}
