/*
 * Sends one win time as a form post from a throwaway GameObject made only for the request. That
 * object runs the coroutine and destroys itself once any reply arrives. The upload counts as done
 * only when the trimmed reply is exactly "success". Failures are logged as warnings and fire no
 * event.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// Posts a level's win time for a Facebook id to the web services, which keep each player's best,
/// then fires "LevelTimeUploaded".
/// </summary>
public class LevelTimeUploader : MonoBehaviour
{
	private const string UPLOAD_URL = "http://games.example/webservices/upload_level_time.php";
	
	private WWWForm form;
	
	public static void UploadHighScore(string levelHash, string fbId, float seconds)
	{
		WWWForm form = new WWWForm();
		form.AddField("form_levelhash", levelHash);
		form.AddField("form_fbid", fbId);
		// The invariant culture keeps the decimal point a dot whatever the device's locale.
		form.AddField("form_time", seconds.ToString(CultureInfo.InvariantCulture));
		
		GameObject go = new GameObject("_LevelTimeUploader");
		LevelTimeUploader uploader = go.AddComponent<LevelTimeUploader>();
		uploader.form = form;
		uploader.StartCoroutine(uploader.Upload());
	}
	
	private IEnumerator Upload()
	{
		WWW www = new WWW(UPLOAD_URL, form);
		yield return www;
		
		if(www.error != null)
		{
			Debug.LogWarning("LevelTimeUploader: Upload failed: " + www.error);
		}
		else if(www.text.Trim() != "success")
		{
			Debug.LogWarning("LevelTimeUploader: Upload refused: " + www.text);
		}
		else
		{
			GameManager.Instance.FireEventWithName("LevelTimeUploaded");
		}
		
		// Runs on every outcome, so each upload leaves no object behind.
		Destroy(gameObject);
	}
}
