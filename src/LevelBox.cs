/*
 * Shows one level in the level menu and starts it. The group that builds the menu calls Populate
 * for an unlocked level or PopulateLocked for a locked one; both store the level data and fill the
 * labels and image. ShowHighScores swaps between the info and high-score groups. StartLoadLevel
 * writes the chosen level to PlayerPrefs, schedules its load through a MenuLevelLoader and closes
 * the enclosing MenuBox found in Start, so Start must have run before the play button is used.
 */
using UnityEngine;

public class LevelBox : MonoBehaviour 
{
	string levelPackName;
	string levelName;
	string levelDescription;
	Texture2D levelImage;
	string levelHash;
	string levelDataPath;
	bool nextLevelAvailable;

	/// <summary>
	/// int.MinValue marks a box with no real level, and PopulateLocked sets the level id back to
	/// it.
	/// </summary>
	int levelPackId = int.MinValue;
	int levelId = int.MinValue;
	
	public UILabel packLabel;	
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UITexture imageTexture;
	public UIButton playButton;
	public UILabel winTimeLabel;
	
	MenuBox parentMenuBox;
	
	public GameObject contentGroupObject;
	
	public GameObject infoGroup;	
	public GameObject highScoresGroup;
	public MainMenuHighScoreList highScoreList;
	
	bool populated = false;
	
	public string LevelHash
	{
		get { return levelHash; }
	}
	
	public bool ShowingHighScores
	{
		get { return highScoresGroup != null && highScoresGroup.active; }
	}
	
	// Use this for initialization
	public void Start () 
	{
		FindParentMenuBox();		
		// Appending the box's own name keeps each play button's name distinct.
		playButton.gameObject.name += gameObject.name;
	}
	
	public void Populate(int packId, string packName, int levelId, string levelName, string levelDescription, Texture2D levelImage, string levelHash, string levelDataPath, bool nextLevelAvailable)
	{
		this.levelPackId = packId;
		this.levelPackName = packName;
		this.levelId = levelId;
		this.levelName = levelName;
		this.levelDescription = levelDescription;
		this.levelImage = levelImage;
		this.levelHash = levelHash;
		this.levelDataPath = levelDataPath;
		this.nextLevelAvailable = nextLevelAvailable;
		
		// With no pack name, the name label moves to the midpoint of both labels, e.g. pack y 40
		// and name y 0 put the name at y 20.
		if(packLabel != null && levelPackName != null && levelPackName.Length > 0)
		{
			packLabel.text = levelPackName;
		}
		else
		{
			// Swap position with the level name.
			nameLabel.transform.localPosition = (packLabel.transform.localPosition + nameLabel.transform.localPosition) * 0.5f;
		
			packLabel.text = string.Empty;
		}
		
		if(levelName != null)
		{
			nameLabel.text = levelName;
		}
		
		if(levelDescription != null)
		{
			descriptionLabel.text = levelDescription;
		}
		
		if(levelImage != null)
		{
			imageTexture.mainTexture = levelImage;
		}
		
		populated = true;
		
		if(winTimeLabel != null)
		{
			string winTimeKey = "win_time_" + levelHash;
			// A missing key returns float.MaxValue, which leaves the label unchanged. A stored
			// time of 0.25 shows as ".25" and 12.5 as "12.5", since '#' adds no leading or
			// trailing zeros.
			float bestWinTime = PlayerPrefs.GetFloat(winTimeKey, float.MaxValue);
			
			if(bestWinTime < float.MaxValue)
			{
				winTimeLabel.text = bestWinTime.ToString("#####.##");				
			}
		}
	}
	
	public void PopulateLocked(int packId, string packName)
	{
		this.levelPackId = packId;
		this.levelPackName = packName;
		this.levelId = int.MinValue;
		this.levelName = "???";
		this.levelDescription = "This will be unlocked when you complete the previous level.";
		this.levelImage = Resources.Load("GUI/lock", typeof(Texture2D)) as  Texture2D;
		this.levelHash = "000000000000000000000000000000";		
		this.levelDataPath = string.Empty;
		this.nextLevelAvailable = false;
				
		if(packLabel != null && levelPackName != null && levelPackName.Length > 0)
		{
			packLabel.text = levelPackName;
		}
		else
		{
			// Swap position with the level name.
			nameLabel.transform.localPosition = (packLabel.transform.localPosition + nameLabel.transform.localPosition) * 0.5f;
		
			packLabel.text = string.Empty;
		}
		
		if(levelName != null)
		{
			nameLabel.text = levelName;
		}
		
		if(levelDescription != null)
		{
			descriptionLabel.text = levelDescription;
		}
		
		if(levelImage != null)
		{
			imageTexture.mainTexture = levelImage;
		}
		
		// Hiding the play button keeps a locked level from being started.
		playButton.gameObject.SetActiveRecursively(false);
		
		populated = true;
	}
	
	void FindParentMenuBox()
	{
		// The walk starts at this transform, so a MenuBox on the box itself counts; with none
		// above, parentMenuBox stays null.
		for(Transform p = transform; p != null; p = p.parent)
		{
			MenuBox menuBox = p.GetComponent<MenuBox>();
			
			if(menuBox != null)
			{
				parentMenuBox = menuBox;
				break;
			}
		}
	}
	
	public void ShowHighScores(bool showScores)
	{
		if(showScores)
		{
			infoGroup.SetActiveRecursively(false);
			highScoresGroup.SetActiveRecursively(true);
		}
		else
		{
			infoGroup.SetActiveRecursively(true);
			highScoresGroup.SetActiveRecursively(false);
		}
	}
	
	public void StartLoadLevel()
	{
		PlayerPrefs.SetString("gui_level_name", levelName);
		PlayerPrefs.SetInt("selected_level", levelId);
		PlayerPrefs.SetInt("selected_pack", levelPackId);
		PlayerPrefs.SetString("selected_level_data_path", levelDataPath);
		// last_level_won is cleared here, and the level group reads it to shift the menu one cell
		// on return.
		PlayerPrefs.SetInt("last_level_won", 0);
		PlayerPrefs.SetInt("next_level_available", nextLevelAvailable ? 1 : 0);
		
		if(PlayerPrefs.HasKey("editor_preview"))
		{
			PlayerPrefs.DeleteKey("editor_preview");
		}
		
		// Reads back the id just stored. A negative one, such as the int.MinValue of a locked or
		// unpopulated box, stops before anything is loaded.
		int initialLevel = PlayerPrefs.GetInt("selected_level", -1);
		
		if(initialLevel < 0)
		{
			Debug.LogError("MenuBoxButton: Can not load selected level as no level is selected.");
			return;
		}
		
		UIRoot uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		// The loader lives on the UIRoot's object rather than on this box, and loads the level
		// after one second.
		MenuLevelLoader levelLoader = uiRoot.gameObject.AddComponent<MenuLevelLoader>();
		levelLoader.LoadLevelWithDelay(initialLevel, 1f);
		
		GameManager.Instance.FireEventWithName("LevelBoxPlayButtonPressed");
		
		parentMenuBox.SetBoxState(MenuBox.BoxState.ClosedLeft);
	}
}
