// Stand-in for NGUI's UICamera: holds the selected (focused) object; Host.Click sets it; cleared by Host.Reset.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;

	static UICamera()
	{
		Host.Resetting += () => selectedObject = null;
	}
}
