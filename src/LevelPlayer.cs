/*
 * Runs one play session of a tiled level. It loads the level if the scene has none, spawns the
 * thief once the load-complete event arrives, and moves a small state machine through Playing,
 * Paused, Won and Lost. Game events from GameManager come into EventFired, which routes them to
 * treasure counting, end-zone checks and state changes. SetLevelState applies each state's time
 * scale, music and UI panel events. It owns the GameTimer that other components read through
 * Timer, and on a win it saves the best time and progress to PlayerPrefs and may upload the time.
 */
using UnityEngine;
using System;
using System.Text;

using P31RestKit;

public class LevelPlayer : MonoBehaviour, IGMEventListener {
	
	protected TiledLevel tiledLevel;
	
	private GameObject playerCharacterPrefab;
	private PlayerCharacter playerCharacter;
	private PlayerCamera playerCam;
		
	private Treasure[] treasures;
	private int activeTreasures;
	private EndZone[] endZones;
	
	protected Action onLevelComplete;
	private bool paused;
	
	private GameTimer gameTimer;
	private LevelState levelState;
	private LevelState prePauseLevelState;
	private bool godMode;
	private float winTime = 0.0f;
	private bool hasPostedLevelTimeToFacebook = false;
	private bool hasRequestedLevelTimeDownload = false;
	
	private int levelId = -1;
	
	public GameTimer Timer {
		get { return gameTimer; }
	}
	
	public float WinTime
	{
		get { return winTime; }
	}
	
	public bool HasPostedLevelTimeToFacebook
	{
		get { return hasPostedLevelTimeToFacebook; }
	}
	
	public bool HasRequestedLevelTimeDownload
	{
		get { return hasRequestedLevelTimeDownload; }
	}

	public int ActiveTreasures {
		
		get { return activeTreasures; }
	}

	public TiledLevel TiledLevel {
		
		get { return tiledLevel; }
		set { tiledLevel = value; }			
	}
	
	public Action OnLevelComplete {
		get { return onLevelComplete; }
		set { onLevelComplete = value; }		
	}
	
	public LevelState CurrentLevelState {
		get { return levelState; }
	}
	
	public LevelState PrePauseLevelState {
		get { return prePauseLevelState; }
	}
	
	public PlayerCharacter ActivePlayerCharacter { get; set; }
	
	/// <summary>
	/// Publishes this instance as GameManager's active level player and creates the timer here, so
	/// components that fetch ActiveLevelPlayer.Timer in their own Start find it already set. A
	/// scene without a LevelRoot object leaves tiledLevel null, which Start handles.
	/// </summary>
	public virtual void Awake()
	{
		playerCharacterPrefab = Resources.Load("Prefabs/Players/DefaultThief") as GameObject;
		playerCam = GameObject.Find("_MainCamera").GetComponent<PlayerCamera>();
		GameObject lRoot = GameObject.Find("LevelRoot");
		if(lRoot != null)
		{
			tiledLevel = lRoot.GetComponent<TiledLevel>();
		}
		
		Application.targetFrameRate = 60;
		
		GameManager.Instance.ActiveLevelPlayer = this;
		gameTimer = new GameTimer();
	}
	
	// Use this for initialization
	public virtual void Start () {
		
		// Register with the GameManager for events
        GameManager.Instance.RegisterIGMEventListener(this);
				
		// Only when no level is already in the scene: create an empty root and start loading from
		// a local file or from the web, keyed by the saved level id. With no saved type the level
		// counts as local. Play begins later, when the LevelLoadCompleted event reaches
		// EventFired.
		if(tiledLevel == null)
		{
			GameObject g = new GameObject("LevelRoot");
			tiledLevel = g.AddComponent<TiledLevel>();
			if(PlayerPrefs.HasKey("play_levelid"))
			{
				levelId = PlayerPrefs.GetInt("play_levelid", -1);
			}
			
			if(levelId >= 0)
			{
				bool isLocal = true;
				if(PlayerPrefs.HasKey("play_leveltype"))
				{
					isLocal = PlayerPrefs.GetString("play_leveltype") == "local";
				}
				if(isLocal)
				{
					tiledLevel.BeginLoadFromFile(LocalResourceManager.Instance.GetLevelFile(levelId));
					GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeIn", "Loading"));
				}
				else
				{
					string url = "http://games.example/masterthief/webassets/levels/" + levelId + ".level";
					tiledLevel.BeginLoadFromURL(url);
					
					GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeIn", "Loading"));
				}
			}
			else
			{
				MonoBehaviour.print("Attempting to load level with invalid ID.");
				Application.LoadLevel("MainMenu");
			}
		}
	}
	
	private void OnEnable() {
		GameManager.Instance.RegisterIGMEventListener(this);
	}
	
	private void OnDisable() {
		GameManager.DeregisterIGMEventListener(this);
	}
	
	private void OnDestroy() {
		// Paused and Starting set the time scale to 0, so it is put back to 1 before the scene
		// goes away.
		Time.timeScale = 1;
		// Clears the global reference only if it still points here, so a newer level player that
		// has already replaced it is left alone.
		if(GameManager.Instance.ActiveLevelPlayer == this)
		{
			GameManager.Instance.ActiveLevelPlayer = null;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Time.deltaTime is scaled by Time.timeScale, so the timer stops while the time scale is
		// 0.
		gameTimer.Time = gameTimer.Time + Time.deltaTime;
		
		if(Input.GetKeyDown(KeyCode.C))
		{
			godMode = !godMode;
		}
		
		if(Input.GetKeyDown(KeyCode.P))
		{
			SetLevelState(LevelState.Won);
		}
	}

	// Event Handling
	public virtual void EventFired(GMEvent e) {
		
		if(e.EventType == "LevelLoadCompleted")
		{
			BeginPlaying();
		}
		else if(e.EventType == "Triggered_EndZone")
		{
			EndZoneTriggered();
		}
		else if(e.EventType == "TreasurePickedUp")
		{
			TreasurePickedUp();
		}
		else if(e.EventType == "PauseLevel")
		{
			SetLevelState(LevelState.Paused);
		}
		else if(e.EventType == "ResumeLevel")
		{
			// Resuming a pause that began during Starting goes to Playing instead, because
			// Starting's time scale of 0 would keep the level frozen.
			LevelState newState = PrePauseLevelState == LevelState.Starting ? LevelState.Playing : PrePauseLevelState;
			SetLevelState(newState);
			Time.timeScale = 1;
		}
		else if(e.EventType == "UIPanel_FadeOut_Complete" && e.EventArgs.Length == 1 && e.EventArgs[0].GetType() == typeof(string)
				&& (string) e.EventArgs[0] == "WinPanel")
		{
			// Reached once the win panel has finished fading out, at which point the level returns
			// to the main menu.
			Debug.LogError("UNTESTED CHANGES!");
			Application.LoadLevel("MainMenu");
		}
		else if(e.EventType == "GUIFadeOutFinished_Pause")
		{
			SetLevelState(PrePauseLevelState);
		}
		else if(e.EventType == "PlayerCaught")
		{
			if(!godMode)
			{
				SetLevelState(LevelState.Lost);
			}
			else
			{
				Debug.LogWarning("It's not broken, god mode is on");
			}
		}
        else if (e.EventType == "LevelTimeUploaded")
        {
			Debug.Log("LevelPlayer: Received time uploaded message.");
			if(UCFacebook.Instance.LoggedIn)
			{
				// The time list is only requested for a logged-in user, and the flag records that
				// the request was made.
				LevelTimeDownloader.DownloadHighScoreList(this.TiledLevel.LevelHash, UCFacebook.Instance.Id, this.gameObject);
				hasRequestedLevelTimeDownload = true;
			}
        } else if(e.EventType == "PostedScoreToFacebook") {
			hasPostedLevelTimeToFacebook = true;
		}
	}
	
	public void BeginPlaying()
	{
		
		MusicManager.Instance.FadeToMusic("Impact Prelude", 1.0f);
		
		StartZone startZone = (StartZone) FindObjectOfType(typeof(StartZone));
		Vector3 playerPos = startZone != null ? startZone.transform.position : tiledLevel.GetTile(1,1).transform.position;
		
		if(startZone != null && startZone.renderer != null) {
			startZone.renderer.enabled = false;
		}
		
		Vector3 raiseY = Vector3.up * 0.01f; // To prevent z-fighting w/ StartZone.
		GameObject playerGO = (GameObject) Instantiate(playerCharacterPrefab, playerPos + raiseY, Quaternion.identity);
		playerGO.name = "Player";
		playerCharacter = playerGO.GetComponent<PlayerCharacter>();
		ActivePlayerCharacter = playerCharacter;
		playerCam.target = playerCharacter.transform;
		
		// Every treasure in the scene counts as active and is reset; TreasurePickedUp counts down
		// from this total.
		treasures = (Treasure[]) FindObjectsOfType(typeof(Treasure));
		activeTreasures = treasures.Length;
		
		foreach(Treasure t in treasures) {
			t.Reset();
		}
		
		SensorDoor[] sensorDoors = (SensorDoor[]) FindObjectsOfType(typeof(SensorDoor));
		
		foreach(SensorDoor sensorDoor in sensorDoors) {
			sensorDoor.Reset();
		}
		
		MotionSensor[] motionSensors = (MotionSensor[]) FindObjectsOfType(typeof(MotionSensor));
		
		foreach(MotionSensor motionSensor in motionSensors) {
			motionSensor.Reset();
		}
		
		PressureSensor[] pressureSensors = (PressureSensor[]) FindObjectsOfType(typeof(PressureSensor));
		
		foreach(PressureSensor pressureSensor in pressureSensors) {
			pressureSensor.Reset();
		}
		
		// The timer is reset before it is handed to each guard's patrol, so the guards and the
		// player share one clock that starts at zero.
		gameTimer.ResetTimer();
		
		Guard[] guards = (Guard[]) FindObjectsOfType(typeof(Guard));
		
		foreach(Guard guard in guards) {
			guard.PlayMode = true;
			guard.Reset();
			guard.patrol.GameTimer = gameTimer;
			guard.SetSelected(false);
			guard.WaypointsVisible = false;
		}
		
		Waypoint[] waypoints = (Waypoint[]) FindObjectsOfType(typeof(Waypoint));
		
		foreach(Waypoint waypoint in waypoints) {
			waypoint.gameObject.GetComponent<MeshRenderer>().enabled = false;
		}
		
		// End zones are looked up only on the first call, and the cached array is reused on later
		// calls.
		if(endZones == null)
		{
			endZones = (EndZone[]) FindObjectsOfType(typeof(EndZone));
		}
		
		foreach(EndZone endZone in endZones) {
			endZone.Reset();
		}
		
		// A level with no treasure shows its end zones at once, since no pickup would ever reveal
		// them.
		if(activeTreasures == 0) {
			foreach(EndZone endZone in endZones) {
				endZone.MakeVisible();
			}
		}
		
		GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeIn", "PlayPanel"));
		GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeOut", "BlackPanel"));
		
		SetLevelState(LevelState.Playing);
	}
	
	private void EndZoneTriggered()
	{
		// Reaching an end zone does nothing until every treasure is picked up.
		if(activeTreasures > 0)
		{
			return;
		}
		
		// Win the game!
		SetLevelState(LevelState.Won);
	}
	
	/// <summary>
	/// A delegate set through OnLevelComplete replaces the default fade to the win panel, so only
	/// one of the two runs.
	/// </summary>
	protected virtual void CallOnLevelFinishedDelegate()
	{
		if(onLevelComplete != null)
		{
			onLevelComplete();
		}
		else
		{
			GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeOut", "PlayPanel"));
			GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeIn", "BlackPanel"));
			GameManager.Instance.FireEvent(new GMEvent("UIPanel_FadeIn", "WinPanel"));
		}
	}
	
	private void TreasurePickedUp()
	{	
		activeTreasures--;
		
		// End zones appear when the count reaches exactly zero: with 3 treasures, the third pickup
		// reveals them.
		if(activeTreasures == 0) {
			foreach(EndZone endZone in endZones) {
				endZone.MakeVisible();
			}
		}
	}
	
	/// <summary>
	/// Each case runs before levelState is assigned at the end, so any check of CurrentLevelState
	/// inside the switch sees the previous state. Paused copies that previous state into
	/// prePauseLevelState for resuming.
	/// </summary>
	public void SetLevelState(LevelState newState)
	{
		switch(newState) {
		case LevelState.Starting:
			Time.timeScale = 0;
			break;
		case LevelState.Playing:
			if(CurrentLevelState == LevelState.Paused) {
				GameManager.Instance.FireEvent( new GMEvent("UIPanel_FadeOut", "PausePanel") );
			}
			if (CurrentLevelState == LevelState.Starting) {
				GameManager.Instance.FireEvent( new GMEvent("UIPanel_FadeOut", "Loading") );
			}
			Time.timeScale = 1;
			// Each new round of play clears both Facebook flags, so the next win can post and
			// download again.
			hasPostedLevelTimeToFacebook = false;
			hasRequestedLevelTimeDownload = false;
			break;
		case LevelState.Lost:
			Time.timeScale = 1;
			MusicManager.Instance.FadeToMusic("Impact Intermezzo Short1", 10.0f);
			GameManager.Instance.FireEventWithName( "UIPanel_FadeOut", new object[] {"PlayPanel"} );
			GameManager.Instance.FireEvent( new GMEvent("UIPanel_FadeIn", "BlackPanel") );
			GameManager.Instance.FireEvent( new GMEvent("UIPanel_FadeIn", "LosePanel") );
			GameManager.Instance.FireEvent( new GMEvent("LevelLost") );
			break;
		case LevelState.Won:
			MusicManager.Instance.FadeToMusic("Impact Allegretto Short1", 6.0f);
			Time.timeScale = 1;
			// winTime has to be set before UpdateWinTimePref runs, because that method compares it
			// with the saved best time.
			winTime = gameTimer.Time;
			UpdateWinTimePref();
			UpdateHighestLevelCompleted();
			CallOnLevelFinishedDelegate();
			GameManager.Instance.FireEvent( new GMEvent("LevelWon") );
		
			// The time is only uploaded when the network is reachable and a Facebook id is present
			// and logged in. EventFired later handles LevelTimeUploaded by requesting the time
			// list.
			if(Application.internetReachability != NetworkReachability.NotReachable && UCFacebook.Instance.Id != null && UCFacebook.Instance.LoggedIn)
			{
				// Send the level completion time as a hi-score to the server.
				LevelTimeUploader.UploadHighScore(
					this.TiledLevel.LevelHash,
					UCFacebook.Instance.Id,
					winTime);
			}
			break;
		case LevelState.Paused:
			Time.timeScale = 0;
			prePauseLevelState = levelState;
			GameManager.Instance.FireEventWithName( "UIPanel_FadeIn", new object[] {"PausePanel"} );
			break;
		}
		
		levelState = newState;
	}
	
	/// <summary>
	/// Scans the treasures found in BeginPlaying, so that call must come first. If every treasure
	/// has been collected it returns null and distance stays float.MaxValue; on a tie the first
	/// treasure found wins.
	/// </summary>
	public Treasure ClosestUncollectedTreasureToPlayer(out float distance) {
		
		Treasure tresFound = null;
		distance = float.MaxValue;
		
		foreach(Treasure tres in treasures) {
		
			if(!tres.PickedUp) {
				
				// Calculate distance
				float currentDistance = Vector3.Distance(tres.transform.position, playerCharacter.transform.position);
				
				if (currentDistance < distance) {
					tresFound = tres;
					distance = currentDistance;
				}
			}
		}
		
		return tresFound;
	}
	
	public EndZone ClosestEndZoneToPlayer(out float distance) {
		
		EndZone endZoneFound = null;
		distance = float.MaxValue;
		
		// Uses TiledLevel.EndZones, not the array cached in BeginPlaying.
		foreach(EndZone endZone in this.TiledLevel.EndZones) {
			
			// Calculate distance
			float currentDistance = Vector3.Distance(endZone.transform.position, playerCharacter.transform.position);
				
			if (currentDistance < distance) {
				endZoneFound = endZone;
				distance = currentDistance;
			}	
		}
		
		return endZoneFound;
	}

	private void UpdateHighestLevelCompleted()
	{
		// Both prefs default to -1, so a missing selection logs an error and records nothing.
		int selectedLevel = PlayerPrefs.GetInt("selected_level", -1);
		int selectedPack = PlayerPrefs.GetInt("selected_pack", -1);
		if(selectedLevel < 0 || selectedPack < 0)
		{
			Debug.LogError("LevelPlayer.UpdateHighestLevelCompleted: selectedLevel = " + selectedLevel + " selectedPack = " + selectedPack);
			return;
		}
		
		string key = "pack_level_completed_" + selectedPack;
		
		// Keeps the highest completed level for each pack: with 3 stored, winning level 2 leaves
		// 3, while winning level 5 stores 5.
		if(selectedLevel > PlayerPrefs.GetInt(key, -1))
		{
			PlayerPrefs.SetInt(key, selectedLevel);
		}
		PlayerPrefs.SetInt("last_level_won", 1);
	}
	
	private void UpdateWinTimePref()
	{
		string key = "win_time_" + TiledLevel.LevelHash;
		// A missing key reads as float.MaxValue, so the first win always saves, and later wins
		// only save a strictly lower time.
		float bestTime = PlayerPrefs.GetFloat(key, float.MaxValue);
		if(winTime < bestTime)
		{
			PlayerPrefs.SetFloat(key, winTime);
		}
	}
}
