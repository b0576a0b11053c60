using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Fetches the best times on a level of the player and his Facebook friends who play, fastest
/// first, then fires "LevelTimesDownloaded" with itself.
/// </summary>
public class LevelTimeDownloader : MonoBehaviour
{
	private const string DOWNLOAD_URL = "http://games.example/webservices/get_level_times.php";
	
	public class HighScoreEntry
	{
		public string name;
		public float seconds;
		public string fbId;
	}
	
	private string levelHash;
	private List<HighScoreEntry> entries = new List<HighScoreEntry>();
	
	/// <summary>
	/// Adds a downloader to the object and starts it; destroying the downloader cancels it.
	/// </summary>
	public static LevelTimeDownloader DownloadHighScoreList(string levelHash, string fbId, GameObject go)
	{
		LevelTimeDownloader downloader = go.AddComponent<LevelTimeDownloader>();
		downloader.levelHash = levelHash;
		downloader.StartCoroutine(downloader.Download(fbId));
		return downloader;
	}
	
	public int GetHighScoreCount()
	{
		return entries.Count;
	}
	
	public HighScoreEntry GetHighScoreEntry(int i)
	{
		return entries[i];
	}
	
	private IEnumerator Download(string fbId)
	{
		// The player's id, then every friend's.
		string ids = fbId != null ? fbId : string.Empty;
		for(int i = 0; i < UCFacebook.Instance.FriendCount; i++)
		{
			ids += (ids.Length > 0 ? "," : string.Empty) + UCFacebook.Instance.GetFriend(i).fbId;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("form_levelhash", levelHash);
		form.AddField("form_fbids", ids);
		
		WWW www = new WWW(DOWNLOAD_URL, form);
		yield return www;
		
		if(www.error != null)
		{
			Debug.LogWarning("LevelTimeDownloader: Download failed: " + www.error);
			yield break;
		}
		
		// One "fbid,seconds" line per id with a time.
		foreach(string line in www.text.Split('\n'))
		{
			string[] parts = line.Trim().Split(',');
			float seconds;
			if(parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				continue;
			}
			
			HighScoreEntry entry = new HighScoreEntry();
			entry.fbId = parts[0];
			entry.seconds = seconds;
			entry.name = UCFacebook.Instance.GetNameFromID(entry.fbId);
			entries.Add(entry);
		}
		
		entries.Sort(delegate(HighScoreEntry a, HighScoreEntry b) { return a.seconds.CompareTo(b.seconds); });
		
		GameManager.Instance.FireEvent(new GMEvent("LevelTimesDownloaded", this));
	}
}
