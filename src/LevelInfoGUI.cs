/*
 * Fills the level select panel with the selected level's description, image and title from
 * Resources and PlayerPrefs. It also starts a friends' best-time download when the player is
 * logged in to Facebook. Selection changes arrive as level_selected events, and Start fires one
 * itself so the panel fills on load.
 */
using UnityEngine;

public class LevelInfoGUI : MonoBehaviour, IGMEventListener {
	public UITexture levelUITexture;
	public UILabel levelDescriptionLabel;
	public UILabel levelTitleLabel;
	public UILabel levelScoreLabel;
	public UILabel levelCountLabel;

	LevelTimeDownloader levelTimeDownloader;
	public GameObject[] levelButtons;

	// Use this for initialization
	void Start () {
		GameManager.Instance.RegisterIGMEventListener(this);
		
		UpdateLevelCountLabel();
		
		// On first run, level 1 is stored as the default selection.
		int selLevel = PlayerPrefs.GetInt("selected_level", -1);
		if (selLevel < 0) {
			PlayerPrefs.SetInt("selected_level", 1);
		}
		
		// Registration comes first so this object receives the event it fires.
		GameManager.Instance.FireEvent(new GMEvent("level_selected"));
	}
	
	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}

	public void EventFired (GMEvent e) {
		if (e.EventType == "level_selected") {
			int levelId = PlayerPrefs.GetInt("selected_level", -1);
			if (levelId >= 0) {
				PopulateGUIForLevelID(levelId);
				BeginDownloadLevelTimes(levelId);
			} else {
				Debug.LogError("LevelInfoGUI: Received invalid level select event.");
			}
		} else if (e.EventType == "FacebookFriendsListUpdated") {
			Debug.Log("LevelInfoGUI: FacebookFriendsListUpdated");
			
			int levelId = PlayerPrefs.GetInt("selected_level", -1);
			if (levelId >= 0) {
				BeginDownloadLevelTimes(levelId);
			}
		}
	}
	
	private void PopulateGUIForLevelID(int id) {
		// Level assets share the prefix plus the id, so level 3 loads ".../TalvoLia3_description".
		// A missing asset leaves the label unchanged.
		var descAsset = Resources.Load("igr_levels/TalvoLia"+id+"_description") as TextAsset;
		if (descAsset != null) {
			levelDescriptionLabel.text = descAsset.text;
		}
		
		var image = Resources.Load("igr_levels/TalvoLia"+id+"_img") as Texture2D;
		if (image != null) {
			levelUITexture.mainTexture = image;
		}
		
		// A stored level name replaces the numbered title and the score heading.
		if (PlayerPrefs.HasKey("gui_level_name")) {
			string levelName = PlayerPrefs.GetString("gui_level_name");
			levelTitleLabel.text = levelName;
			levelScoreLabel.text = "Best times for\n"+levelName; 
		} else {
			levelTitleLabel.text = "Level " + id;
			levelScoreLabel.text = "Friends' best time for\n"+id;
		}
	}

	private void BeginDownloadLevelTimes(int id) {
		// Render high scores!
		if (UCFacebook.Instance.LoggedIn) {
			GameManager.Instance.FireEventWithName("LevelTimesRequested");
			
			Debug.Log("LevelInfoGUI: Selected level is "+id);
			
			string myId = UCFacebook.Instance.Id;
			// The text of the level's hash resource names the level for the download.
			var levelHash = Resources.Load("igr_levels/TalvoLia"+id+"_hash") as TextAsset;
			if (levelHash == null) {
				Debug.LogError("LevelInfoGUI: Unable to generate level hash for high scores.");
				return;
			}
						
			// The previous downloader is destroyed so only the latest selection's result fills the
			// list.
			if (levelTimeDownloader != null) DestroyObject(levelTimeDownloader);
			levelTimeDownloader = LevelTimeDownloader.DownloadHighScoreList(levelHash.text, myId, gameObject);
		}
	}

	private void UpdateLevelCountLabel() {
		// A missing key gives -1 + 2 = 1 level unlocked. A value of 3 gives 5, and the count never
		// goes above 10.
		int number = PlayerPrefs.GetInt("pack_level_completed_0", -1) + 2;
		if (number > 10) {
			number = 10;
		}
		levelCountLabel.text = number + " / 10 levels unlocked";
	}
}
