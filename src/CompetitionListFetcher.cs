/*
 * Fetches a comma-separated list of competition level ids when a "LevelHashCalculated" event
 * fires, polls the download each frame, then stores the ids, disables itself and fires
 * "CompetitionListFetched".
 */
using System.Xml.Serialization;
using UnityEngine;

public class CompetitionListFetcher : MonoBehaviour, IGMEventListener 
{
	private WWW wwwRequest;
	private string[] levelIds;
	private string listUrl = "http://www.gamestudio.example/masterthief/webservices/competitionlevels.cmp";

	public CompetitionListFetcher() 
	{
	}

	private void Awake() 
	{
		// Starting empty makes IsCompetitionLevel return false until a download completes.
		levelIds = new string[0];
	}

	private void Start() 
	{
		GameManager.Instance.RegisterIGMEventListener(this);
	}

	private void OnDestroy()
	{
		GameManager.DeregisterIGMEventListener(this);
	}

	public void EventFired(GMEvent e)
	{
		if (e.EventType == "LevelHashCalculated") {
			wwwRequest = new WWW(listUrl);
		}
	}

	private void Update()
	{
		if (wwwRequest == null) {
			return;
		}

		// On error the request is dropped without retry, and the previous list is kept.
		if (wwwRequest.error != null)  {
			Debug.Log("CompetitionListFetcher: Error downloading list - " + wwwRequest.error);
			wwwRequest = null;
			return;
		}

		if (wwwRequest.isDone) {

			levelIds = wwwRequest.text.Split(',');

			wwwRequest = null;
			// Disabling stops Update, so later requests are never polled.
			enabled = false;

			GameManager.Instance.FireEvent(new GMEvent("CompetitionListFetched", this));
		}
	}

	public bool IsCompetitionLevel (string levelId)
	{
		for (int i = 0; i < levelIds.Length; i++) {
			if (levelIds[i] == levelId) {
				return true;
			}
		}
		return false;
	}
}
