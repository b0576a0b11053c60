/*
 * Draws a debug IMGUI panel that persists across scene loads. It shows the UCFacebook login state,
 * offers log-in and log-out buttons, and lists friends. Each toggle flips its flag when clicked,
 * and the drawing below reads that flag in the same frame.
 */
using UnityEngine;

public class UCFacebookGUI : MonoBehaviour 
{
	private bool guiOpen = true;
	private bool friendsOpen = false;
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnGUI()
	{
		#region Toggle Button
		// Draw the GUI open/close button.
		if (GUI.Button(new Rect((guiOpen ? 200 : 0), 0, 44, 44), guiOpen ? "<FB" : "FB>"))
		{
			// When open, the toggle sits at x 200, just right of the 200-wide panel; when closed,
			// it moves back to x 0.
			guiOpen = !guiOpen;
		}
		
		// Early out if the GUI is closed.
		if (!guiOpen)
		{
			return;
		}
		#endregion
		
		#region Main window
		GUI.Box(new Rect(0,0, 200, 90), string.Empty);
		
		if (UCFacebook.Instance.LoggedIn)
		{
			// Id and Name show TBC until the id request that follows login fills them in.
			GUI.Label (new Rect(5, 5, 190, 25), "Id: " + ((UCFacebook.Instance.Id != null) ? UCFacebook.Instance.Id : "TBC"));
			GUI.Label (new Rect(5, 30, 190, 25), "Name: " + ((UCFacebook.Instance.Name != null) ? UCFacebook.Instance.Name : "TBC"));
			if (GUI.Button(new Rect(5, 55, 190, 30), "Log out"))
			{
				UCFacebook.Instance.Logout();
			}
		}
		else
		{
			GUI.Label (new Rect(5, 5, 190, 20), "Not logged in.");
			if (GUI.Button (new Rect(5, 55, 190, 30), "Log in to Facebook"))
			{
				UCFacebook.Instance.OpenLoginPrompt();
			}
		}
		#endregion
		
		#region Friends button and menu.
		if (GUI.Button(new Rect(200, 44, 44, 44), friendsOpen ? "<Fnds" : "Fnds>"))
		{
			friendsOpen = !friendsOpen;
		}
		
		if (friendsOpen)
		{
			GUI.Box (new Rect(244, 0, 200, 200), string.Empty);
			int fc = UCFacebook.Instance.FriendCount;
			// Rows are 25 pixels apart, so eight names fit inside the 200-pixel box.
			for (int i = 0; i < fc; ++i)
			{
				GUI.Label(new Rect(249, 0 + (i * 25), 190, 25), UCFacebook.Instance.GetFriend(i).name);
			}
			
			if (GUI.Button(new Rect(224, 200, 200, 30), "Get high scores"))
			{
				TiledLevel level = (TiledLevel) FindObjectOfType(typeof(TiledLevel));
				// Only where a level is loaded. Passes the player's Id, which is null until the id
				// request completes.
				if (level != null)
				{
					LevelTimeDownloader.DownloadHighScoreList(level.LevelHash, UCFacebook.Instance.Id, gameObject);
				}
			}
		}
		
		#endregion
	}
}
