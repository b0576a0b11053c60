using UnityEngine;

/// <summary>
/// The high-score side of a menu level box: while shown, fills its name and time labels from each
/// "LevelTimesDownloaded", the player's own entry in its own colour.
/// </summary>
public class MainMenuHighScoreList : MonoBehaviour, IGMEventListener
{
	public UILabel[] nameLabels;
	public UILabel[] timeLabels;
	
	public Color highScorePlayerNameColour = Color.yellow;
	public Color highScoreOtherNameColour = Color.green;
	
	void OnEnable()
	{
		GameManager.Instance.RegisterIGMEventListener(this);
	}
	
	void OnDisable()
	{
		GameManager.DeregisterIGMEventListener(this);
	}
	
	public void EventFired(GMEvent e)
	{
		if(e.EventType == "LevelTimesDownloaded" && e.EventArgs.Length == 1 && e.EventArgs[0] is LevelTimeDownloader)
		{
			PopulateLabels(e.EventArgs[0] as LevelTimeDownloader);
		}
	}
	
	private void PopulateLabels(LevelTimeDownloader ltd)
	{
		for(int i = 0; i < nameLabels.Length; i++)
		{
			if(i < ltd.GetHighScoreCount())
			{
				LevelTimeDownloader.HighScoreEntry entry = ltd.GetHighScoreEntry(i);
				nameLabels[i].text = entry.name;
				timeLabels[i].text = entry.seconds.ToString("#####.##");
				
				bool isPlayer = (entry.fbId == UCFacebook.Instance.Id);
				nameLabels[i].color = isPlayer ? highScorePlayerNameColour : highScoreOtherNameColour;
				timeLabels[i].color = isPlayer ? highScorePlayerNameColour : highScoreOtherNameColour;
			}
			else
			{
				nameLabels[i].text = string.Empty;
				timeLabels[i].text = string.Empty;
			}
		}
	}
}
