/*
 * Drives the main-menu scene: the splash, the box transitions, the level carousel, the info and
 * score panels, purchases, credits and instructions, music and mute, and the maths helpers. Menu
 * skips the splash with a key and waits for the top box. Open clicks a button and waits for one
 * box to close and the next to open. Stick tilts the joystick for one frame and releases it, so
 * the carousel or pages move by one step. The OnlineServer fixture provides the web-services
 * address used by the score test.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest, IClassFixture<OnlineServer> {
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static MenuBox.BoxState State(string box) { return Get<MenuBox>(box).GetBoxState(); }
	static float X(string name) { return GameObject.Find(name).transform.position.x; }
	static string Text(string label) { return Get<UILabel>(label).text; }
	static LevelBox Centred { get { return Get<LevelBoxGroup>("LevelCarousel").CenteredLevelBox; } }

	// The menu with the splash skipped by a key and the top box open.
	static void Menu() {
		Load("MainMenu");
		Host.PressKey(KeyCode.Space);
		// 63 frames let the top box finish opening.
		Host.RunFrames(63);
	}

	// A button that closes this box, then opens the other.
	static void Open(string button) {
		Assert.True(Host.Click(button));
		// 123 frames cover one box closing and the next one opening.
		Host.RunFrames(123);
	}

	static void Stick(float x) {
		Host.SetAxis("Joy1 Axis 1", x);
		Host.RunFrames(1);
		Host.SetAxis("Joy1 Axis 1", 0);
		Host.RunFrames(1);
	}

	[Fact]
	public void SplashClosesItselfThenButtonsAndFire2MoveBetweenBoxesAndLoadScenes() {
		Load("MainMenu");
		Assert.Equal(MenuBox.BoxState.Open, State("SplashBox"));
		// The splash closes by itself within 305 frames; 60 more frames bring the top box to x 0.
		Host.RunFrames(305);
		Assert.Equal(MenuBox.BoxState.ClosedLeft, State("SplashBox"));
		Host.RunFrames(60);
		Assert.Equal(0, X("TopLevelBox"));
		Assert.Null(GameObject.Find("Sprite (Black Fade)"));
		// The top box has no box to go back to.
		Host.PressButton("Fire2");
		Host.RunFrames(1);
		Assert.Equal(MenuBox.BoxState.Open, State("TopLevelBox"));
		Open("Button (Levels)");
		Assert.Equal(MenuBox.BoxState.ClosedLeft, State("TopLevelBox"));
		Assert.Equal(0, X("LevelSelectBox"));
		Host.PressButton("Fire2");
		// Fire2 goes back: the level box leaves to the right and the top box returns.
		Host.RunFrames(122);
		Assert.Equal(MenuBox.BoxState.ClosedRight, State("LevelSelectBox"));
		Assert.Equal(0, X("TopLevelBox"));
		Host.Click("Button (Level Editor)");
		Host.RunFrames(1);
		// The scene switch shows after one frame.
		Assert.Equal("LevelEditor", Application.loadedLevelName);
	}

	[Fact]
	public void AnyKeySkipsTheSplashAndItsSecondOpeningSkipsItself() {
		// On the first visit a key skips the splash. On the second, with no key, the splash must
		// already be closed, because the static skip list is only cleared between tests.
		for (int visit = 0; visit < 2; visit++) {
			Load("MainMenu");
			if (visit == 0) {
				Host.PressKey(KeyCode.A);
			}
			Host.RunFrames(2);
			Assert.Equal(MenuBox.BoxState.ClosedLeft, State("SplashBox"));
			Assert.Equal(MenuBox.BoxState.Open, State("TopLevelBox"));
		}
	}

	[Fact]
	public void CarouselShowsTheFreeLevelsLocksTheRestOffersThePackAndPagesByStick() {
		Menu();
		Open("Button (Levels)");
		Assert.Equal(12, UnityEngine.Object.FindObjectsOfType(typeof(LevelBox)).Length);
		Assert.Equal("Night Heists", Get<LevelPackPurchaseBox>("P1Buy").nameLabel.text);
		Assert.Equal("P0L00", Centred.name);
		Assert.Equal("First Steps", Text("Label (Level Name)"));
		Assert.NotNull(GameObject.Find("Button (Play Level) P0L00"));
		Stick(1);
		Assert.Equal("P0L01", Centred.name);
		// Paging also moves the UI selection to the new centred box's play button.
		Assert.Same(Centred.playButton.gameObject, UICamera.selectedObject);
		// Only the centred box shows its content: locked, without a play button.
		Assert.Equal("???", Text("Label (Level Name)"));
		Assert.Null(GameObject.Find("Button (Play Level) P0L01"));
		Stick(-1);
		Stick(-1);
		Assert.Equal("P0L00", Centred.name);
		// Dragged too far, the panel is held back.
		Transform panel = GameObject.Find("LevelPanel").transform;
		panel.localPosition = new Vector3(1000, 0, -20);
		Host.RunFrames(1);
		// x 1000 is pulled back to the limit of 400 within one frame.
		Assert.Equal(400, panel.localPosition.x);
	}

	[Fact]
	public void PlayingTheCentredLevelLoadsItAndAWinBringsTheCarouselBackOnTheNextLevel() {
		Menu();
		Open("Button (Levels)");
		Host.Click("Button (Play Level) P0L00");
		// 61 frames to load the level; the play button stores the level id in play_levelid.
		Host.RunFrames(61);
		Assert.Equal("LevelPlayer_Promo", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("play_levelid"));
		Host.RunFrames(2);
		Host.PressKey(KeyCode.P);
		Host.RunFrames(60);
		// After the win, the menu returns with the carousel on the next level, now unlocked with a
		// name and a play button, while the level after it stays locked.
		Assert.True(Host.Click("WinMenuButton"));
		Host.RunFrames(63);
		Open("Button (Levels)");
		Assert.Equal("P0L01", Centred.name);
		Assert.Equal("The Corridor", Text("Label (Level Name)"));
		Assert.NotNull(GameObject.Find("Button (Play Level) P0L01"));
		Stick(1);
		Assert.Equal("???", Text("Label (Level Name)"));
	}

	[Fact]
	public void LeavingAPausedLevelLeavesTheMenuRunning() {
		Menu();
		Open("Button (Levels)");
		Host.Click("Button (Play Level) P0L00");
		Host.RunFrames(70);
		Assert.True(Host.Click("PauseButton"));
		Host.RunFrames(40);
		Assert.True(Host.Click("PauseMenuButton"));
		// Reaching the menu from the pause panel must not stop it: the same play button loads the
		// level again within 61 frames.
		Host.RunFrames(63);
		Open("Button (Levels)");
		Host.Click("Button (Play Level) P0L00");
		Host.RunFrames(61);
		Assert.Equal("LevelPlayer_Promo", Application.loadedLevelName);
	}

	[Fact]
	public void TheStickPagesFromTheLastFreeLevelAfterItsWin() {
		// Eight levels done, level 9 selected and just won. One move left must land on P0L08, so
		// the carousel starts from level 9.
		PlayerPrefs.SetInt("pack_level_completed_0", 8);
		PlayerPrefs.SetInt("selected_pack", 0);
		PlayerPrefs.SetInt("selected_level", 9);
		PlayerPrefs.SetInt("last_level_won", 1);
		Menu();
		Open("Button (Levels)");
		Stick(-1);
		Assert.Equal("P0L08", Centred.name);
	}

	[Fact]
	public void InfoPanelShowsTheSelectedLevelAndTheModeButtonSwapsToScores() {
		Menu();
		Open("Button (Level Info)");
		// With no completion saved, one of the ten levels is unlocked.
		Host.Click("Button (Level 3)");
		Assert.Equal("Two Guards", Text("Label (Info Title)"));
		Assert.StartsWith("Two Guards:", Text("Label (Info Description)"));
		Assert.Equal("TalvoLia2_img", Get<UITexture>("Texture (Info Image)").mainTexture.name);
		Assert.Equal("1 / 10 levels unlocked", Text("Label (Levels Unlocked)"));
		// The mode button swaps the title for the scores label and the icon to infoicon; a second
		// click swaps back.
		Host.Click("Button (Info Mode)");
		Assert.Null(GameObject.Find("Label (Info Title)"));
		Assert.Equal("Best times for\nTwo Guards", Text("Label (Info Scores)"));
		Assert.Equal("infoicon", Get<UISprite>("Button (Info Mode)").spriteName);
		Host.Click("Button (Info Mode)");
		Assert.Null(GameObject.Find("Label (Info Scores)"));
	}

	[Fact]
	public void UnlockedCountIsAtMostTen() {
		// Nine completions give 10 unlocked, the count the label stops at.
		PlayerPrefs.SetInt("pack_level_completed_0", 9);
		Load("MainMenu");
		Assert.Equal("10 / 10 levels unlocked", Text("Label (Levels Unlocked)"));
	}

	[Fact]
	public void ScoresButtonShowsTheCentredLevelsBestTimesOfThePlayerAndFriends() {
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", "2002:Ann,3003:Bob");
		try {
			// The MD5 of the level file is the key the scores are stored under.
			string hash = GameObjectExtensions.Md5Sum(((TextAsset)Resources.Load("Levels/Pack0/Level0")).text);
			LevelTimeUploader.UploadHighScore(hash, "3003", 20f);
			// 1001 is not a friend; its row shows as Player, coloured yellow below, while the
			// friends' ids show their names.
			LevelTimeUploader.UploadHighScore(hash, "1001", 12.5f);
			LevelTimeUploader.UploadHighScore(hash, "2002", 9.25f);
			Menu();
			Host.Click("Button (Facebook Login)");
			Host.Click("Button (Agree Policy)");
			// The friends who play arrive 5 s after log-in.
			Host.RunFrames(180);
			Open("Button (Levels)");
			Host.Click("Button (Scores)");
			Host.RunFrames(2);
			Assert.Equal("infoicon", Get<UISprite>("Button (Scores)").spriteName);
			// The rows are sorted by ascending time: 9.25, then 12.5, then 20.
			Assert.Equal("Ann 9.25 Player 12.5 Bob 20", string.Join(" ", Array.ConvertAll(new[] { "Name 1", "Time 1", "Name 2", "Time 2", "Name 3", "Time 3" }, n => Text("Label (Score " + n + ")"))));
			Assert.Equal(Color.yellow, Get<UILabel>("Label (Score Name 2)").color);
			// Back to the info and to the scores again: the rows come back.
			Host.Click("Button (Scores)");
			Host.Click("Button (Scores)");
			Host.RunFrames(2);
			Assert.Equal("Ann", Text("Label (Score Name 1)"));
			// Paging away puts the old box back to its info.
			Stick(1);
			Assert.Equal("worldicon", Get<UISprite>("Button (Scores)").spriteName);
			Assert.True(GameObject.Find("P0L00").GetComponent<LevelBox>().infoGroup.activeSelf);
		} finally {
			Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null);
		}
	}

	[Fact]
	public void CancelledPurchaseGivesTheBuyButtonBackAndRestoreRestsThreeSeconds() {
		Menu();
		// The second click is refused. The button is still off at 179 frames and back on by 181,
		// about three seconds at 60 frames per second.
		Assert.True(Host.Click("Button (Restore Purchases)"));
		Assert.False(Host.Click("Button (Restore Purchases)"));
		Host.RunFrames(179);
		Assert.Contains("button off", Screen("Button (Restore Purchases)"));
		Host.RunFrames(2);
		Assert.Contains("button on", Screen("Button (Restore Purchases)"));
		Open("Button (Levels)");
		// The cancelled purchase turns the button off for one frame only, and the purchase box
		// stays.
		Host.Click("Button (Buy Pack)");
		Assert.Contains("button off", Screen("Button (Buy Pack)"));
		Host.RunFrames(1);
		Assert.Contains("button on", Screen("Button (Buy Pack)"));
		Assert.NotNull(GameObject.Find("P1Buy"));
	}

	[Fact]
	public void ABoughtPackLosesItsPurchaseBoxAndOpensItsFirstLevelOnAStoreUpdate() {
		Menu();
		Open("Button (Levels)");
		// After the purchase and the update event, pack 1 loses its buy box, its first level shows
		// its name, and its second level stays locked.
		Unibiller.MarkPurchased("levelpack1");
		GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
		Host.RunFrames(1);
		Assert.Null(GameObject.Find("P1Buy"));
		Assert.Equal("Night Shift", GameObject.Find("P1L00").GetComponent<LevelBox>().nameLabel.text);
		Assert.Equal("???", GameObject.Find("P1L01").GetComponent<LevelBox>().nameLabel.text);
	}

	[Fact]
	public void CreditsSlideInAndOutAndTheStickPagesTheInstructions() {
		Menu();
		Host.Click("Button (Credits)");
		Host.RunFrames(61);
		// The credits slide to x 0 in 61 frames and back out to x 641.
		Assert.Equal(0, X("CreditsPanel"));
		Host.Click("Button (Close Credits)");
		Host.RunFrames(61);
		Assert.Equal(641, X("CreditsPanel"));
		Open("Button (Instructions)");
		// Paging left from page 1 stays on page 1; paging right past page 3 stays on page 3.
		Stick(-1);
		Assert.Equal(0, X("Page 1"));
		Stick(1);
		Stick(1);
		Assert.Equal(0, X("Page 3"));
		Stick(1);
		Assert.Equal(0, X("Page 3"));
		// Not open, the carousel ignores the stick.
		Assert.Equal(X("LevelSelectBox"), X("LevelPanel"));
	}

	[Fact]
	public void MenuDressingRateMapMusicScalingAndButtonCooldown() {
		Menu();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Null(GameObject.Find("FramerateController"));
		Assert.Equal(768, Get<UIRoot>("UI Root").manualHeight);
		Assert.Contains("audio Impact Moderato playing at 1.00", Screen("MusicManager"));
		Transform piece = GameObject.Find("Map Piece 1").transform;
		// A piece placed at x -1.999 must be at x 4, to two decimal places, one frame later.
		piece.position = new Vector3(-1.999f, 0, 0);
		Host.RunFrames(1);
		Assert.Equal(4, piece.position.x, 2);
		EventRecorder events = new EventRecorder();
		GameManager.Instance.RegisterIGMEventListener(events);
		// A click clears the UI selection. A second click 30 frames later is ignored; one after 61
		// frames fires the event again.
		Host.Click("Button (Credits)");
		Assert.Null(UICamera.selectedObject);
		Host.RunFrames(30);
		Host.Click("Button (Credits)");
		Assert.Single(events.Of("CreditsPanel_In"));
		Host.RunFrames(31);
		Host.Click("Button (Credits)");
		Assert.Equal(2, events.Of("CreditsPanel_In").Length);
	}

	[Fact]
	public void MusicPlaysFadesToAnotherTrackFadesOutAndStopsByCallAndEvent() {
		Load("MainMenu");
		MusicManager music = MusicManager.Instance;
		GameManager.Instance.FireEventWithName("PlayMusic", "Impact Prelude");
		// An unknown track name leaves the current track playing at full volume.
		GameManager.Instance.FireEventWithName("PlayMusic", "No Such Track");
		Assert.Contains("audio Impact Prelude playing at 1.00", Screen("MusicManager"));
		// At 60 frames per second the float acts as volume lost per second: 2 halves the volume in
		// 15 frames, and by frame 31 the new track plays at 1.00.
		music.FadeToMusic("Impact Intermezzo Short1", 2f);
		Host.RunFrames(15);
		Assert.Contains("Impact Prelude playing at 0.50", Screen("MusicManager"));
		Host.RunFrames(16);
		Assert.Contains("Impact Intermezzo Short1 playing at 1.00", Screen("MusicManager"));
		// Only a float speed is heard.
		GameManager.Instance.FireEventWithName("FadeOutMusic", 1.0);
		// 3 per second for 10 frames, a sixth of a second, takes 0.5 off the volume.
		GameManager.Instance.FireEventWithName("FadeOutMusic", 3f);
		Host.RunFrames(10);
		Assert.Contains("playing at 0.50", Screen("MusicManager"));
		GameManager.Instance.FireEventWithName("StopMusic");
		// After a stop, PlayMusic starts again, and setting Volume changes the playing track at
		// once.
		music.PlayMusic("Impact Prelude");
		music.Volume = 0.5f;
		Assert.Contains("Impact Prelude playing at 0.50", Screen("MusicManager"));
		GameManager.Instance.FireEventWithName("StopMusic");
		Host.RunFrames(1);
		Assert.DoesNotContain("audio", Screen("MusicManager"));
	}

	[Fact]
	public void EffectsKeepTheirOwnVolumeAfterEarlierOnesEnd() {
		Load("MainMenu");
		MusicManager music = MusicManager.Instance;
		music.PlayEffect("gruntsound", 0.2f);
		Host.RunFrames(2);
		music.PlayEffect("pickup_alt", 0.8f);
		AudioSource[] sources = music.GetComponents<AudioSource>();
		music.FadeOutMusic(1f);
		Host.RunFrames(1);
		// The fade must not touch the newest effect's source, which keeps its own 0.8.
		Assert.Equal(0.8f, sources[sources.Length - 1].volume);
	}

	[Fact]
	public void KeyMMutesAndUnmutesAndALaterStartRemembersIt() {
		Load("MainMenu");
		Host.PressKey(KeyCode.M);
		Host.RunFrames(1);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("muted"));
		// With the controller gone and the volume set back to 1, only the saved muted preference
		// can mute the reloaded menu.
		UnityEngine.Object.Destroy(GameObject.Find("VolumeController"));
		Host.RunFrames(1);
		AudioListener.volume = 1;
		Load("MainMenu");
		Assert.Equal(0, AudioListener.volume);
		Host.PressKey(KeyCode.M);
		Host.RunFrames(1);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("muted"));
	}

	[Fact]
	public void LeastCommonMultipleAndGreatestCommonDivisor() {
		// lcm(4, 6) is 12 and lcm(12, 10) is 60; a single value gives itself, an empty array gives
		// 0, and lcm(-4, 6) is a positive 12.
		Assert.Equal(60, MathsUtility.LeastCommonMultiple(new[] { 4, 6, 10 }));
		Assert.Equal(7, MathsUtility.LeastCommonMultiple(new[] { 7 }));
		Assert.Equal(0, MathsUtility.LeastCommonMultiple(new int[0]));
		Assert.Equal(12, MathsUtility.LeastCommonMultiple(-4, 6));
		Assert.Equal(6, MathsUtility.GreatestCommonDivisor(12, 18));
		Assert.Equal(1, MathsUtility.GreatestCommonDivisor(7, 5));
	}
}
