/*
 * Drives scene LevelPlayer_Promo through Host, which steps frames, holds input axes, presses keys
 * and clicks named buttons, then checks level state, recorded game events, PlayerPrefs and
 * on-screen text. Play writes the chosen level into PlayerPrefs, registers the event recorder and
 * loads the scene, and every later check reads the level player that GameManager exposes. Walk
 * holds one axis for a set number of frames and then releases it, so each movement is a fixed
 * stretch of frames. xUnit builds a fresh class instance per test, so each test starts with an
 * empty recorder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level through scene LevelPlayer_Promo, and the rules they rest on.</summary>
public class PlayTests : GameTest {
	readonly EventRecorder events = new EventRecorder();

	/// <summary>
	/// Looked up on every read, so after a scene reload it returns the new level player rather than
	/// one cached earlier.
	/// </summary>
	static LevelPlayer Player { get { return GameManager.Instance.ActiveLevelPlayer; } }

	/// <summary>Chooses level id of pack 0 as the menu does, loads the scene and lets the level load.</summary>
	LevelPlayer Play(int id, int pack = 0) {
		PlayerPrefs.SetInt("play_levelid", id);
		PlayerPrefs.SetInt("selected_level", id);
		PlayerPrefs.SetInt("selected_pack", pack);
		// Registered before Load so the events raised while the level loads are recorded too.
		GameManager.Instance.RegisterIGMEventListener(events);
		Load("LevelPlayer_Promo");
		// Ten frames is the time these tests allow for loading to finish before they inspect the
		// player.
		Host.RunFrames(10);
		return Player;
	}

	static void Walk(string axis, float value, int frames) {
		Host.SetAxis(axis, value);
		Host.RunFrames(frames);
		// Releasing the axis stops the character, so the next Walk starts from rest.
		Host.SetAxis(axis, 0);
	}

	/// <summary>
	/// FindObjectsOfType finds only active loaded objects, and callers that index [0] need at least
	/// one to exist.
	/// </summary>
	static T[] All<T>() where T : Object {
		return (T[])Object.FindObjectsOfType(typeof(T));
	}

	[Fact]
	public void TheChosenLevelLoadsWithItsBarThenPlayerMusicAndClockStart() {
		LevelPlayer player = Play(2);
		Assert.Contains("LoadingBar: slider 1.00", Screen("LoadingBar"));
		Assert.Equal(LevelState.Playing, player.CurrentLevelState);
		Assert.Equal(new Vector3(1, 0.01f, 1), player.ActivePlayerCharacter.transform.position);
		Assert.Same(player.ActivePlayerCharacter.transform, All<PlayerCamera>()[0].target);
		Assert.Equal("Impact Prelude", MusicManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.Equal(3, All<Treasure>().Length);
		Assert.All(All<Guard>(), g => Assert.True(g.PlayMode));
		float t = player.Timer.Time;
		Host.RunFrames(30);
		// With 60 frames to a second, 30 frames advance the clock by 0.5, compared to three
		// decimal places.
		Assert.Equal(t + 0.5f, player.Timer.Time, 3);
	}

	[Fact]
	public void AMissingLevelFileLeavesTheLoadingScreenWithoutAPlayer() {
		LevelPlayer player = Play(5, 1);
		// Level 5 of pack 1 has no file, so no hash is computed, no character spawns and
		// LevelLoadCompleted never fires.
		Assert.Null(player.TiledLevel.LevelHash);
		Assert.Null(player.ActivePlayerCharacter);
		Assert.Contains("Loading", Screen("Loading"));
		Assert.Empty(events.Of("LevelLoadCompleted"));
	}

	[Fact]
	public void AnExitWithTreasureLeftDoesNothingThenTheLastTreasureOpensTheWin() {
		LevelPlayer player = Play(0);
		// This run picks up two of the three treasures and reaches an end zone, which must stay
		// hidden and leave the level in play.
		Walk("Horizontal", 1, 130);
		Assert.Equal(2, events.Of("TreasurePickedUp").Length);
		Assert.NotEmpty(events.Of("Triggered_EndZone"));
		Assert.Equal(LevelState.Playing, player.CurrentLevelState);
		Assert.All(player.TiledLevel.EndZones, z => Assert.False(z.renderer.enabled));
		Walk("Horizontal", -1, 60);
		Walk("Vertical", 1, 45);
		Assert.Equal(0, player.ActiveTreasures);
		Assert.All(player.TiledLevel.EndZones, z => Assert.True(z.renderer.enabled));
		Walk("Horizontal", -1, 70);
		Assert.Equal(LevelState.Won, player.CurrentLevelState);
		Assert.Single(events.Of("LevelWon"));
		// The win time is stored under a key built from the level hash, so the hash must be set by
		// the time of the win.
		Assert.Equal(player.WinTime, PlayerPrefs.GetFloat("win_time_" + player.TiledLevel.LevelHash, 0));
		// The -1 default tells a missing key apart from a stored index of 0.
		Assert.Equal(0, PlayerPrefs.GetInt("pack_level_completed_0", -1));
		Host.RunFrames(1);
		Assert.Contains("WinPanel", Screen("WinPanel"));
	}

	[Fact]
	public void TheSecondGuardSeesThePlayerAndTheLevelIsLost() {
		LevelPlayer player = Play(2);
		// The vision cone's fan reaches its last ray.
		Mesh cone = All<FOVDetector>()[0].GetComponent<MeshFilter>().mesh;
		// The last vertex index appears in the triangle list, so the fan's final ray is part of a
		// drawn triangle.
		Assert.Contains(cone.vertices.Length - 1, cone.triangles);
		Walk("Vertical", 1, 80);
		Host.RunFrames(40);
		Assert.Equal(LevelState.Lost, player.CurrentLevelState);
		Guard catcher = (Guard)events.Of("PlayerCaught")[0].EventArgs[0];
		// The catcher is told apart by its first waypoint, whose y is 5.
		Assert.Equal(5, catcher.patrol.Waypoints[0].y);
		Host.RunFrames(1);
		Assert.Contains("LoseText: label \"Caught!\"", Screen("Lose"));
		Vector3 at = catcher.transform.position;
		Host.RunFrames(30);
		// A guard that has caught the player stays where it is while frames go on.
		Assert.Equal(at, catcher.transform.position);
	}

	[Fact]
	public void GodModeIgnoresPressurePlatesAndEachPlateCatchesOnce() {
		LevelPlayer player = Play(4);
		Host.PressKey(KeyCode.C);
		Walk("Horizontal", 1, 110);
		Assert.Equal(LevelState.Playing, player.CurrentLevelState);
		GMEvent[] caught = events.Of("PlayerCaught");
		// Plates still raise PlayerCaught under god mode, one event each, in the order x 4 then x
		// 6, while the state stays Playing.
		Assert.Equal(new[] { 4f, 6f }, caught.Select(e => ((PressureSensor)e.EventArgs[0]).transform.position.x));
	}

	[Fact]
	public void PauseStopsTheClockAndShowsThePanelResumeGoesOn() {
		LevelPlayer player = Play(0);
		Assert.True(Host.Click("PauseButton"));
		// The clock is sampled only after 30 frames, so the pause has taken effect before the
		// comparison.
		Host.RunFrames(30);
		float t = player.Timer.Time;
		Host.RunFrames(30);
		Assert.Equal(t, player.Timer.Time);
		Assert.Equal(LevelState.Paused, player.CurrentLevelState);
		Assert.Contains("PausePanel", Screen("PausePanel"));
		Assert.True(Host.Click("ResumeButton"));
		Host.RunFrames(40);
		Assert.Equal(LevelState.Playing, player.CurrentLevelState);
		Assert.True(player.Timer.Time > t);
		Assert.DoesNotContain("PausePanel", Screen("PausePanel"));
	}

	[Fact]
	public void APauseDuringLoadingResumesIntoPlay() {
		PlayerPrefs.SetInt("play_levelid", 0);
		Load("LevelPlayer_Promo");
		// The pause button cannot be clicked while loading, so the pause is raised as an event
		// directly.
		Assert.False(Host.Click("PauseButton"));
		GameManager.Instance.FireEventWithName("PauseLevel");
		Host.RunFrames(1);
		Assert.Equal(0, Time.timeScale);
		GameManager.Instance.FireEventWithName("ResumeLevel");
		// Resuming sets Playing at once, even though the level has not finished loading.
		Assert.Equal(LevelState.Playing, Player.CurrentLevelState);
		Assert.Equal(1, Time.timeScale);
		Host.RunFrames(10);
		Assert.NotNull(Player.ActivePlayerCharacter);
	}

	[Fact]
	public void StayingByTheKeyOpensBothItsDoors() {
		Play(7);
		SensorDoor[] doors = All<SensorDoor>();
		Assert.Equal(2, doors.Length);
		Assert.All(doors, d => Assert.True(d.collider.enabled));
		Walk("Vertical", 1, 40);
		// 40 frames of walking and 185 frames of standing still cover the time the key needs to be
		// stolen.
		Host.RunFrames(185);
		Assert.Single(events.Of(DoorKey.DOOR_KEY_ACQUIRED_EVENT));
		Assert.All(doors, d => Assert.False(d.renderer.enabled || d.collider.enabled));
	}

	[Fact]
	public void LeavingTheKeyEarlyDrainsItsProgress() {
		Play(7);
		DoorKey key = All<DoorKey>()[0];
		Walk("Vertical", 1, 40);
		Host.RunFrames(50);
		float progress = key.SecondsWithinRange;
		Walk("Vertical", -1, 40);
		// Progress drains gradually: it stays above 0.01 but ends at least 0.1 below its peak,
		// then reaches exactly 0 after 60 more frames.
		Assert.InRange(key.SecondsWithinRange, 0.01f, progress - 0.1f);
		Host.RunFrames(60);
		Assert.Equal(0, key.SecondsWithinRange);
		Assert.False(key.HasBeenStolen);
		Assert.All(All<SensorDoor>(), d => Assert.True(d.renderer.enabled));
	}

	/// <summary>Clicks the safe panel's button for b, as a player would, and lets its cooldown pass.</summary>
	static void Press(Crackable.SafeButton b) {
		// For example, BUTTON_LEFT gives "LEFT", and the next line turns that into the button name
		// "SafeLeftButton".
		string side = b.ToString().Substring("BUTTON_".Length);
		Assert.True(Host.Click("Safe" + side[0] + side.Substring(1).ToLower() + "Button"));
		Host.RunFrames(31);
	}

	[Fact]
	public void EnteringTheSafeShowsItsSequenceAndRightPressesCrackIt() {
		Play(8);
		Walk("Horizontal", 1, 80);
		Host.RunFrames(60);
		Crackable safe = (Crackable)events.Of("SCROLL_IN_SAFE_PANEL")[0].EventArgs[0];
		string shown = All<SafePanel>()[0].sequenceLabel.text;
		// The label lists the buttons separated by single spaces, for example "Left", which
		// becomes BUTTON_LEFT through ToUpper.
		string[] sequence = shown.Split(' ');
		Assert.Equal(5, sequence.Length);
		foreach (string b in sequence) {
			Press((Crackable.SafeButton)System.Enum.Parse(typeof(Crackable.SafeButton), "BUTTON_" + b.ToUpper()));
		}
		Assert.Equal(5, events.Of(Crackable.BUTTON_CORRECT).Length);
		Assert.Single(events.Of(Crackable.CRACKABLE_COMPLETED));
		Assert.True(safe.IsComplete);
		// An empty screen text means the safe panel has closed.
		Assert.Equal("", Screen("SafePanel"));
	}

	[Fact]
	public void AWrongPressRestartsWithANewSequence() {
		Play(8);
		Walk("Horizontal", 1, 80);
		Host.RunFrames(60);
		Crackable safe = All<Crackable>()[0];
		// Single requires that only the first sequence has been generated so far.
		Crackable.SafeButton[] first = (Crackable.SafeButton[])events.Of(Crackable.CRACKABLE_RESTARTED).Single().EventArgs[0];
		Press(first[0]);
		// Pressing the opposite of LEFT or RIGHT is sure to be wrong, whatever the second expected
		// button is.
		Press(first[1] == Crackable.SafeButton.BUTTON_LEFT ? Crackable.SafeButton.BUTTON_RIGHT : Crackable.SafeButton.BUTTON_LEFT);
		Assert.Single(events.Of(Crackable.BUTTON_INCORRECT));
		Crackable.SafeButton[] fresh = (Crackable.SafeButton[])events.Of(Crackable.CRACKABLE_RESTARTED).Last().EventArgs[0];
		// NotSame compares array references, so it proves a new array was made, not that the
		// buttons differ.
		Assert.NotSame(first, fresh);
		Assert.False(safe.IsComplete);
		// The restart counts from the first button of the new sequence.
		foreach (Crackable.SafeButton b in fresh) {
			Assert.False(safe.IsComplete);
			Press(b);
		}
		Assert.True(safe.IsComplete);
	}

	[Fact]
	public void DashMeterFpsEditorButtonAndKeyPWins() {
		LevelPlayer player = Play(0);
		Assert.Null(GameObject.Find("BackToEditorButton"));
		Assert.Matches("FPS: label \"(59|60)\"", Screen("FPS"));
		Host.PressButton("Jump");
		Host.RunFrames(1);
		// Straight after a dash the normalised delay is close to 1.
		Assert.True(player.ActivePlayerCharacter.GetNormalisedDashDelay() > 0.99f);
		Host.RunFrames(60);
		Host.PressButton("Jump");
		Host.RunFrames(1);
		float delay = player.ActivePlayerCharacter.GetNormalisedDashDelay();
		// Sixty frames after the first dash, the delay read after the second press lies between
		// 0.45 and 0.5.
		Assert.InRange(delay, 0.45f, 0.5f);
		Host.RunFrames(1);
		// The slider width is (1 − delay) × 97; for example, a delay of 0.48 gives a scale of
		// 50.44, checked to two decimals.
		Assert.Equal((1 - delay) * 97, GameObject.Find("DashSlider").transform.localScale.x, 2);
		Host.PressKey(KeyCode.P);
		Host.RunFrames(1);
		Assert.Equal(LevelState.Won, player.CurrentLevelState);
		// With editor_preview set to 1, reloading the scene shows the back-to-editor button.
		PlayerPrefs.SetInt("editor_preview", 1);
		Load("LevelPlayer_Promo");
		Host.RunFrames(10);
		Assert.NotNull(GameObject.Find("BackToEditorButton"));
	}

	[Fact]
	public void ALevelFileLoadsWithItsHashTilesAndObjectsReadBack() {
		// No scene is loaded here, so the recorder is registered directly.
		GameManager.Instance.RegisterIGMEventListener(events);
		TiledLevel level = new GameObject("LevelRoot").AddComponent<TiledLevel>();
		level.BeginLoadFromFile("Levels/Pack0/Level7");
		Host.RunFrames(10);
		// The expected hash is read from a text resource and trimmed of surrounding whitespace.
		string hash = ((TextAsset)Resources.Load("igr_levels/TalvoLia7_hash")).text.Trim();
		Assert.Equal(hash, level.LevelHash);
		Assert.Equal(hash, events.Of("LevelHashCalculated")[0].EventArgs[0]);
		Assert.Equal(77, events.Of("TileDownloadsStarted")[0].EventArgs[0]);
		Assert.Equal(77, events.Of("TileLoaded").Length);
		// Events whose type starts with EVENT_ are skipped, so LevelLoadCompleted must be the last
		// of the remaining events.
		Assert.Equal("LevelLoadCompleted", events.Heard.Last(e => !e.EventType.StartsWith("EVENT_")).EventType);
		Assert.Equal(LayerMask.NameToLayer("Walls"), level.GetTile(4, 1).layer);
		Assert.Equal(new Vector3(5, 0, 3), level.GetTile(5, 3).transform.position);
		// The tile at (11, 0) is empty, so GetTile returns null.
		Assert.Null(level.GetTile(11, 0));
		DoorKey key = All<DoorKey>()[0];
		Assert.Equal(new Vector3(1, 0, 3), key.transform.position);
		Assert.Equal(new Color(0, 1, 1, 1), key.KeyColor);
		Assert.Equal(new[] { new KeyValuePair<int, int>(5, 4), new KeyValuePair<int, int>(9, 4) }, key.DoorCoordinates);
		// A saved key keeps its steal time.
		key.SecondsToSteal = 4.5f;
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		key.ToXML(doc, (System.Xml.XmlElement) doc.AppendChild(doc.CreateElement("level")));
		// Overwriting the value before FromXML proves that 4.5 is read back from the XML and is
		// not left over.
		key.SecondsToSteal = 3f;
		// ToXML wrote a DoorKey element under the root element "level", and FromXML reads that
		// element back.
		key.FromXML(doc.DocumentElement["DoorKey"], level);
		Assert.Equal(4.5f, key.SecondsToSteal);
		Guard guard = All<Guard>()[0];
		// This guard patrols between x 2 and x 8 and waits 2 at each waypoint.
		Assert.Equal(new[] { 2, 8 }, guard.patrol.Waypoints.Select(w => w.x));
		Assert.All(guard.patrol.Waypoints, w => Assert.Equal(2, w.timeStandingAtWaypoint));
		Assert.Equal(new Vector3(9, 0, 5), level.EndZones.Single().transform.position);
	}
}
