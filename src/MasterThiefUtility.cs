using UnityEngine;

/// <summary>
/// Static helpers for platform checks and outlined GUI text.
/// </summary>
public class MasterThiefUtility
{
	#region Platform Utility
	// -1 == unchecked. 0 and greater == checked
	private static int isOuya = -1;
	private static int usingGamepad = -1;
	
	// Check whether we're running on the OUYA console.
	public static bool IsPlatformOuya()
	{
		// Early out if we've already worked this out.
		if (isOuya >= 0) return (isOuya > 0);
		
		// Check the device model.
		isOuya = SystemInfo.deviceModel.ToLower().Contains("ouya") ? 1 : 0;
		
		// Return the result.
		return (isOuya > 0);
	}
	
	/// <summary>
	/// Result cached on first call; a desktop player or editor, or an OUYA device, counts as
	/// gamepad input.
	/// </summary>
	public static bool UsingGamepad()
	{
		// Early out if we've already worked this out.
		if (usingGamepad >= 0) return (usingGamepad > 0);
		
		if (
			IsPlatformOuya() ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
		    Application.platform == RuntimePlatform.OSXEditor
			)
		{
			usingGamepad = 1;
		}
		else usingGamepad = 0;
		
		return (usingGamepad > 0);
	}
	#endregion
	#region TextUtility
	public static void DrawTextWithStroke(string text, Rect labelRect, GUIStyle style, Color textColor, Color strokeColor)
	{										
										
		DrawContentWithStroke(new GUIContent(text), labelRect, style, textColor, strokeColor);
	}	
	
	/// <summary>
	/// Draws a shadow copy one pixel down and right in the stroke colour, then the text on top, and
	/// restores GUI.color afterwards.
	/// </summary>
	public static void DrawContentWithStroke(GUIContent content, Rect labelRect, GUIStyle style, Color textColor, Color strokeColor)
	{										
		Color oldColor = GUI.color;
		GUI.color = strokeColor;
		GUI.Label(new Rect(labelRect.x + 1.0f, labelRect.y + 1.0f, labelRect.width, labelRect.height), content, style);		
		GUI.color = textColor;
		GUI.Label(labelRect, content, style);	
		GUI.color = oldColor;
	}	
	#endregion
}
