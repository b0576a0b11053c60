// Stand-in for NGUI's UIWidget (base of labels, sprites and textures): keeps colour and alpha; draws nothing.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}
