using UnityEngine;
using System.Collections.Generic;

public class LevelPathPlayer : MonoBehaviour {
	
    private string blobRequestURL = "http://games.example/masterthief/webservices/get_comp_entry_blob.php";
	// temporarily hard-coding it just to test.
	private string email = "tester@games.example";
	private string levelid = "F7C898DE3F034B59A6BAAD7CA712BCBE";
	
	private WWW wwwRequest;
	
	private List<float> timeValues;
	private List<Vector2> posValues;
	
	private bool dataLoaded;
	
	private GameTimer gameTimer;
	private float playbackStart;
	private int idx;
	
	void Awake()
	{
		// Both lists are preallocated for 3600 samples, which is one minute of samples at 60 per
		// second.
		timeValues = new List<float>(3600);
		posValues = new List<Vector2>(3600);
		dataLoaded = false;
	}
	
	// Use this for initialization
	void Start () {
		
		WWWForm form = new WWWForm();
		form.AddField("form_email", email);
		form.AddField("form_levelid", levelid);
		wwwRequest = new WWW(blobRequestURL, form);
		
		gameTimer = GameManager.Instance.ActiveLevelPlayer.Timer;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(wwwRequest == null) { return; }
		
		if(wwwRequest.isDone)
		{
			if(!dataLoaded)
			{
				LoadDataFromByteArray(wwwRequest.bytes);
				Debug.Log("LevelPathPlayer: Loaded " + timeValues.Count + " data points.");
				dataLoaded = true;
				idx = 0;
				// Playback time counts from when the data arrives, so the replay starts from the
				// download point rather than from level load; the level's own timer is left running.
				playbackStart = gameTimer.Time;
			}
			else if(idx < timeValues.Count && timeValues[idx] < gameTimer.Time - playbackStart)
			{
				Vector3 newPos = this.transform.position;
				newPos.x = posValues[idx].x;
				newPos.z = posValues[idx].y;
				this.transform.position = newPos;

				idx++;
			}
		}
		
	}
	
	public void LoadDataFromByteArray(byte[] bytes)
	{
		// The data is laid out as packed floats (time, x, z) with 4 bytes each. Trailing bytes
		// that do not fill a float, and a trailing partial triple, are ignored.
		float[] floats = new float[bytes.Length / 4];
		System.Buffer.BlockCopy(bytes, 0, floats, 0, floats.Length * 4);
		
		timeValues.Clear();
		posValues.Clear();
		
		// For example, 36 bytes give 9 floats, which is 3 samples.
		for(int i = 0; i + 2 < floats.Length; i += 3)
		{
			timeValues.Add(floats[i]);
			posValues.Add(new Vector2(floats[i+1], floats[i+2]));
		}
	}
}
