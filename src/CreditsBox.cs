/*
 * Lets a joystick axis scroll the credits on Ouya by moving the drag panel. The panel's clip range
 * moves the opposite way, so the visible window stays still while the content slides.
 */
using UnityEngine;

public class CreditsBox : MonoBehaviour {
	public UIDraggablePanel dragPanel;
	private float dragPanelYOffset;
	
	public float stickDragSpeed = 10.0f;

	private void Start() {
		// The starting y offsets the clip limits, so those limits follow the same range as the
		// clamp on the panel position.
		dragPanelYOffset = dragPanel.transform.localPosition.y;
	}
	
	// Update is called once per frame
	private void Update() {
		if (MasterThiefUtility.IsPlatformOuya()) {
			float dragValue = (Input.GetAxis("Joy1 Axis 5")*stickDragSpeed);
			
			// Adjust panel location.
			Vector3 pos = dragPanel.transform.localPosition;
			pos.y += dragValue;
			pos.y = Mathf.Clamp(pos.y, -160.0f, 570.0f);
			dragPanel.transform.localPosition = pos;

			// Adjust clip range.
			Vector4 curClip = dragPanel.panel.clipRange;
			// The clip centre moves opposite to the panel so the clip area stays fixed on screen.
			curClip.y -= dragValue;
			curClip.y = Mathf.Clamp(curClip.y, -570+dragPanelYOffset, 160+dragPanelYOffset);
			dragPanel.panel.clipRange = curClip;
		}
	}
}
