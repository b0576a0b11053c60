using UnityEngine;

/// <summary>
/// Caption and event names for posting a screenshot of a won level to Facebook.
/// </summary>
public class ScreenshotManager
{
	public const string SCREENSHOT_POST_BEGIN_EVENT_NAME = "PostingScoreToFacebook";
	public const string SCREENSHOT_POST_SUCCESS_EVENT_NAME = "PostedScoreToFacebook";
	public const string SCREENSHOT_POST_FAIL_EVENT_NAME = "PostScoreToFacebookFailed";
	
	/// <summary>
	/// The chosen level's name and the active player's win time.
	/// </summary>
	public static string GenerateCaption()
	{
		string levelName = PlayerPrefs.GetString("gui_level_name", "a level");
		float winTime = 0f;
		
		if(GameManager.Instance.ActiveLevelPlayer != null)
		{
			winTime = GameManager.Instance.ActiveLevelPlayer.WinTime;
		}
		
		return "I escaped from " + levelName + " in " + winTime.ToString("0.00") + " seconds!";
	}
}
