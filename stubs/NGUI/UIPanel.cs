// Stand-in for NGUI's UIPanel: keeps alpha and the clip range (centre x, y, size x, y in panel space).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
}
