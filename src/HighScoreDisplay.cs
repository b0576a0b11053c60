/*
 * Animates the win-screen high score box from compact to expanded once level times download, and
 * fills the rows with the entries. aniTime moves toward expandDuration while expanded is set, and
 * back toward zero otherwise. SetValuesToLerp turns that fraction into a background height, a
 * score position and the text alpha. Events also start the download after Facebook friends update
 * and pick the selected button on a win.
 */
using UnityEngine;

public class HighScoreDisplay : MonoBehaviour, IGMEventListener {
	
	public float backgroundCompactHeight = 220.0f;
	public float backgroundExpandedHeight = 340.0f;
	public float expandDuration = 0.5f;
	
	public GameObject background;
	public GameObject playerScoreGroup;
	public GameObject playerScoreCompactPosition;
	public GameObject playerScoreExpandedPosition;
	public GameObject highScoresGroup;
	
	public UILabel headingLabel;
	public UILabel[] numberLabels;
	public UILabel[] nameLabels;
	public UILabel[] timeLabels;
	
	public Color highScorePlayerNameColour = Color.yellow;
	public Color highScoreOtherNameColour = Color.green;
	
	/// <summary>
	/// Kept between 0 and expandDuration, so aniTime / expandDuration is the expansion fraction.
	/// </summary>
	private float aniTime;
	private bool expanded = false;
	private float scoresAlpha = 0.0f;

	public GameObject mainMenuButton, nextLevelButtonButton;
	
	// Use this for initialization
	void Start () {
		GameManager.Instance.RegisterIGMEventListener(this);
		
		SetValuesToLerp(0.0f);
	}
	
	private void OnEnable()
	{
		// Only the visuals are reset here. aniTime and expanded keep their values, so the next
		// Update redraws from them.
		SetValuesToLerp(0.0f);
	}
	
	private void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}
	
	// Update is called once per frame
	private void Update () {
		aniTime += expanded ? Time.deltaTime : -Time.deltaTime;
		aniTime = Mathf.Clamp(aniTime, 0.0f, expandDuration);
		
		// For example, 0.25 s into a 0.5 s expand gives 0.5.
		var aniLerp = aniTime > 0.0f ? aniTime / expandDuration : 0.0f;
		
		SetValuesToLerp(aniLerp);
	}
	
	private void SetValuesToLerp(float aniLerp) {
		// The panel grows in the first half and the text fades in during the second. aniLerp 0.25
		// gives panel 0.5 and text 0, and 0.75 gives panel 1 and text 0.5.
		var panelLerp = Mathf.Clamp01(aniLerp*2);
		var textLerp = Mathf.Clamp01(aniLerp*2-1);
		
		// Position and scale the background.
		var bg = background.transform.localScale; 
		// SmoothStep eases the height at both ends instead of changing it at a constant rate.
		bg.y = Mathf.SmoothStep(backgroundCompactHeight, backgroundExpandedHeight, panelLerp);
		background.transform.localScale = bg;
		
		// Position the player's score.
		var psPos = playerScoreGroup.transform.position;
		// World-space y is eased between the two marker objects, so moving the markers in the
		// scene moves the score's start and end.
		psPos.y = Mathf.SmoothStep(
			playerScoreCompactPosition.transform.position.y,
			playerScoreExpandedPosition.transform.position.y,
			panelLerp);
		playerScoreGroup.transform.position = psPos;
		
		// Set the alpha on the text.
		headingLabel.alpha = textLerp;
		for (int i=0; i<numberLabels.Length; i++) {
			numberLabels[i].alpha = textLerp;
		}
		for (int i=0; i<nameLabels.Length; i++) {
			nameLabels[i].alpha = textLerp;
		}
		for (int i=0; i<timeLabels.Length; i++) {
			timeLabels[i].alpha = textLerp;
		}

		highScoresGroup.transform.position = highScoresGroup.transform.position;
	}
	
	// Event Handling
	
	public void EventFired(GMEvent e) {
		if (e.EventType == "LevelTimesDownloaded") {
			// Rows are filled only for a single LevelTimeDownloader argument, but the box expands
			// either way.
			if (e.EventArgs.Length == 1 && e.EventArgs[0] is LevelTimeDownloader) {
				PopulateLabels(e.EventArgs[0] as LevelTimeDownloader);
			}
			
			expanded = true;
		} else if (e.EventType == "FacebookFriendsListUpdated") {
			// The download starts once per level and only after a win, so repeated friend-list
			// updates do not request it again.
			if (!GameManager.Instance.ActiveLevelPlayer.HasRequestedLevelTimeDownload) {
				if (GameManager.Instance.ActiveLevelPlayer.CurrentLevelState == LevelState.Won) {
					LevelTimeDownloader.DownloadHighScoreList(GameManager.Instance.ActiveLevelPlayer.TiledLevel.LevelHash,
					                                          UCFacebook.Instance.Id,
					                                          gameObject);
				}
			}
		} else if (e.EventType == "LevelWon") {
			// Set the UICamera.selected depending on if there are more levels to play.
			if (PlayerPrefs.GetInt("next_level_available", 0) <= 0) {
				UICamera.selectedObject = mainMenuButton;
			} else {
				UICamera.selectedObject = nextLevelButtonButton;
			}
		}
	}
	
	private void PopulateLabels(LevelTimeDownloader ltd) {
		if (ltd == null) {
			Debug.Log("HighScoreDisplay: Null downloader passed to PopulateLabels.");
			return;
		}
		
		// Rows beyond the downloaded count are blanked so old names do not stay on screen.
		for (int i=0; i<nameLabels.Length; i++) {
			if (i < ltd.GetHighScoreCount()) {
				var entry = ltd.GetHighScoreEntry(i);
				nameLabels[i].text = entry.name;
				// Shows at most two decimals, so 83.456 reads "83.46".
				timeLabels[i].text = entry.seconds.ToString("#####.##");
				
				// The player's own entry is matched by Facebook id and coloured differently from
				// friends.
				bool isPlayer = (entry.fbId == UCFacebook.Instance.Id);
				nameLabels[i].color = isPlayer ? highScorePlayerNameColour : highScoreOtherNameColour;
				timeLabels[i].color = isPlayer ? highScorePlayerNameColour : highScoreOtherNameColour;
			} else {
				nameLabels[i].text = string.Empty;
				timeLabels[i].text = string.Empty;
			}
		}
		
		Debug.Log("HighScoreDisplay: Labels populated.");
	}
}
