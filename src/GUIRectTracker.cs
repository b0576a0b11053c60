using UnityEngine;

/// <summary>
/// Hands out the rectangles of the editor's GUI panels.
/// </summary>
public class GUIRectTracker
{
	private static GUIRectTracker instance;
	
	public static GUIRectTracker Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GUIRectTracker();
			}
			return instance;
		}
	}
	
	public Rect CreateRect(float x, float y, float width, float height)
	{
		return new Rect(x, y, width, height);
	}
}
