// Stand-in for NGUI's UICenterOnChild (on a grid inside a UIDraggablePanel): centres a child in the panel's
// clipped view at once (NGUI springs there over time).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public System.Action<GameObject> customOnRecenterBeginning;

	void OnEnable()
	{
		Recenter();
	}

	// Centres the active child nearest the panel's view centre.
	public void Recenter()
	{
		UIDraggablePanel drag = FindPanel();
		if (drag == null) return;
		Vector3 centre = ViewCentre(drag);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float d = Vector3.Distance(t.position, centre);
			if (d < best) { best = d; closest = t; }
		}
		if (closest != null) RecenterOnChild(closest);
	}

	// Moves the panel so the given child sits at its view centre.
	public void RecenterOnChild(Transform child)
	{
		UIDraggablePanel drag = FindPanel();
		if (drag == null || child == null) return;
		if (customOnRecenterBeginning != null) customOnRecenterBeginning(child.gameObject);
		Vector3 offset = child.position - ViewCentre(drag);
		offset.z = 0f;
		drag.MoveRelative(-offset);
	}

	UIDraggablePanel FindPanel()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIDraggablePanel d = t.GetComponent<UIDraggablePanel>();
			if (d != null) return d;
		}
		return null;
	}

	static Vector3 ViewCentre(UIDraggablePanel drag)
	{
		UIPanel p = drag.panel;
		Vector4 cr = p != null ? p.clipRange : Vector4.zero;
		return drag.transform.position + new Vector3(cr.x, cr.y, 0f);
	}
}
