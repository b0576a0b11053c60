// Stand-in for NGUI's UIDraggablePanel: no dragging; moves its panel while keeping the clipped view in place.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// Moves the panel by `relative` and the clip range the other way, as NGUI's panel does.
	internal void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p == null) return;
		Vector4 cr = p.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		p.clipRange = cr;
	}
}
