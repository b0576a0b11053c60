// The host's part for scene MainMenu: the menu prefabs and the scene's objects, names and inspector values,
// built in code. No game logic here.
using UnityEngine;

/// <summary>
/// Builds, in code, the main menu scene and the two prefabs that its level carousel instantiates.
/// Register builds the level box and the pack purchase box once, keeps them in static fields and
/// registers them by path, then registers the scene. Build reads those fields, so Register has to
/// run before MainMenu loads, as Program.RegisterAll arranges. Build adds the menu's services, a
/// three-piece map and a UI root that holds a splash box plus the top, level select, level info and
/// instructions boxes. These are MenuBoxes whose buttons mostly open another box, load a scene or
/// fire a named event. The credits panel and the Facebook widget hang off the root, outside the
/// boxes.
/// </summary>
public static class MainMenuScene {
	/// <summary>
	/// Register sets these fields and Build reads them. They are null until Register has run.
	/// </summary>
	static GameObject levelBoxPrefab, purchaseBoxPrefab;

	public static void Register() {
		levelBoxPrefab = Host.Build(BuildLevelBox);
		Host.RegisterPrefab("Prefabs/Menu/LevelBox", levelBoxPrefab);
		purchaseBoxPrefab = Host.Build(BuildPurchaseBox);
		Host.RegisterPrefab("Prefabs/Menu/LevelPackPurchaseBox", purchaseBoxPrefab);
		Host.RegisterScene("MainMenu", Build);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent. With no
	/// parent, the object stays at the root and the values are world coordinates.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static UILabel Label(GameObject parent, string name, string text) {
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	// A button carries its own label, as MenuBoxButton and the Facebook widget read it.
	static GameObject Button(GameObject parent, string name, string text) {
		GameObject go = Label(parent, name, text).gameObject;
		go.AddComponent<UIButton>();
		return go;
	}

	static UISprite SpriteButton(GameObject parent, string name) {
		// This button is a sprite with no label, always using the worldicon sprite. Each
		// mode-switch component placed on it is handed this sprite.
		GameObject go = Obj(name, parent);
		go.AddComponent<UIButton>();
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.spriteName = "worldicon";
		return sprite;
	}

	static MenuBoxButton BoxButton(GameObject box, string name, string text, MenuBoxButton.Action action) {
		// Only the action type is set here; the caller sets the target or argument.
		MenuBoxButton b = Button(box, name, text).AddComponent<MenuBoxButton>();
		b.actionType = action;
		return b;
	}

	static GameObject OpenButton(GameObject box, string name, string text, MenuBox target) {
		MenuBoxButton b = BoxButton(box, name, text, MenuBoxButton.Action.OpenMenuBox);
		// target has to be non-null here, because unlike Timer there is no null check before
		// .transform is read.
		b.actionTarget = target.transform;
		return b.gameObject;
	}

	static GameObject EventButton(GameObject parent, string name, string text, string eventName, float cooldown) {
		GameObject go = Button(parent, name, text);
		ButtonPressEvent e = go.AddComponent<ButtonPressEvent>();
		e.eventString = eventName;
		// The caller passes the cooldown: 1 for the credits buttons and 0 for the Facebook close
		// button.
		e.buttonCooldownOnClick = cooldown;
		return go;
	}

	/// <summary>
	/// width defaults to 300, which the splash and top boxes use. The level select box passes 1000,
	/// and the info and instructions boxes pass 600.
	/// </summary>
	static MenuBox Box(GameObject go, MenuBox.BoxState state, MenuBox back, float width = 300) {
		MenuBox box = go.AddComponent<MenuBox>();
		box.initialBoxState = state;
		box.backBox = back;
		box.width = width;
		return box;
	}

	static void Timer(MenuBox box, string eventType, MenuBoxEventTimer.EventAction action, float duration, MenuBox target) {
		MenuBoxEventTimer t = box.gameObject.AddComponent<MenuBoxEventTimer>();
		t.eventType = eventType;
		t.actionType = action;
		t.timerDuration = duration;
		// A null target stays null. Both MenuFadeIn timers pass null because they act on no box.
		t.actionTarget = target != null ? target.transform : null;
	}

	// Three rows of friends' best times, filled by MainMenuHighScoreList while its group is shown.
	static MainMenuHighScoreList ScoreList(GameObject group, string prefix) {
		// Rows are named from the prefix and a 1-based row number. For example, prefix Score gives
		// Label (Score Name 1) through Label (Score Time 3).
		MainMenuHighScoreList list = group.AddComponent<MainMenuHighScoreList>();
		list.nameLabels = new UILabel[3];
		list.timeLabels = new UILabel[3];
		for (int i = 0; i < 3; i++) {
			list.nameLabels[i] = Label(group, "Label (" + prefix + " Name " + (i + 1) + ")", "");
			list.timeLabels[i] = Label(group, "Label (" + prefix + " Time " + (i + 1) + ")", "");
		}
		return list;
	}

	/// <summary>
	/// This is the prefab for one carousel card: a content object holding an info group, a
	/// high-score group and a play button.
	/// </summary>
	static GameObject BuildLevelBox() {
		GameObject go = Obj("LevelBox", null);
		go.AddComponent<UIDragPanelContents>();
		LevelBox box = go.AddComponent<LevelBox>();
		box.contentGroupObject = Obj("Content", go);
		box.infoGroup = Obj("Info", box.contentGroupObject);
		box.packLabel = Label(box.infoGroup, "Label (Pack)", "");
		box.nameLabel = Label(box.infoGroup, "Label (Level Name)", "");
		box.imageTexture = Obj("Texture (Level Image)", box.infoGroup).AddComponent<UITexture>();
		box.descriptionLabel = Label(box.infoGroup, "Label (Description)", "");
		box.winTimeLabel = Label(box.infoGroup, "Label (Best Time)", "--");
		box.highScoresGroup = Obj("HighScores", box.contentGroupObject);
		box.highScoreList = ScoreList(box.highScoresGroup, "Score");
		// The group is deactivated after its rows are made, so the card opens on its info view
		// while the score labels already exist.
		box.highScoresGroup.SetActive(false);
		// LevelBox.Start appends the box's name ("P0L03").
		GameObject play = Button(box.contentGroupObject, "Button (Play Level) ", "Play");
		play.AddComponent<LevelBoxPlayButton>();
		// playButton is the UIButton on the same object that carries the caption and
		// LevelBoxPlayButton.
		box.playButton = play.GetComponent<UIButton>();
		return go;
	}

	static GameObject BuildPurchaseBox() {
		GameObject go = Obj("PackPurchaseBox", null);
		LevelPackPurchaseBox box = go.AddComponent<LevelPackPurchaseBox>();
		box.nameLabel = Label(go, "Label (Pack Name)", "");
		box.imageTexture = Obj("Texture (Pack Image)", go).AddComponent<UITexture>();
		box.descriptionLabel = Label(go, "Label (Pack Description)", "");
		// The buy button is not stored in the box; LevelPackBuyButton sits on it.
		Button(go, "Button (Buy Pack)", "Buy").AddComponent<LevelPackBuyButton>();
		return go;
	}

	static void Build() {
		Obj("_MainCamera", null).AddComponent<Camera>();
		Obj("FramerateController", null).AddComponent<FramerateController>();
		Obj("VolumeController", null).AddComponent<VolumeController>();
		// Made before the starter, so MusicManager.Instance finds it awake (each scene holds its own).
		Obj("MusicManager", null).AddComponent<MusicManager>();
		Obj("MenuMusicStarter", null).AddComponent<MenuMusicStarter>();
		// Pings the web services from the menu's start (WWWTester.Passed: 1 answered, -1 not within 10 s).
		Obj("WWWTester", null).AddComponent<WWWTester>();
		// These last across scenes (DontDestroyOnLoad): a scene loaded again does not hold a second one.
		if (Object.FindObjectOfType(typeof(UCFacebook)) == null) {
			Obj("UCFacebook", null).AddComponent<UCFacebook>();
		}
		if (Object.FindObjectOfType(typeof(UCFacebookGUI)) == null) {
			Obj("UCFacebookGUI", null).AddComponent<UCFacebookGUI>();
		}

		// The three map pieces become children of the MapAnimator's object, and they also fill its
		// mapPieces array in order.
		MapAnimator map = Obj("Map", null).AddComponent<MapAnimator>();
		map.mapPieces = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Pieces sit at x 0, 2 and 4 and are scaled to 2 along x, so each is placed one
			// x-scale step from the last.
			GameObject piece = Obj("Map Piece " + (i + 1), map.gameObject, i * 2);
			piece.transform.localScale = new Vector3(2, 1, 1);
			piece.AddComponent<MeshRenderer>();
			map.mapPieces[i] = piece;
		}

		GameObject root = Obj("UI Root", null);
		// 768 is the reference height given to UIRoot.
		root.AddComponent<UIRoot>().manualHeight = 768;
		root.AddComponent<DPICompensator>();
		Obj("Camera (UI)", root).AddComponent<UICamera>();

		MenuFadeAnimator fade = Obj("MenuFade", root).AddComponent<MenuFadeAnimator>();
		fade.blackSprite = Obj("Sprite (Black Fade)", fade.gameObject).AddComponent<UISprite>();
		fade.blackSprite.spriteName = "black";

		// The top box starts closed to the right and has no back box. The splash box's third timer
		// opens it.
		MenuBox top = Box(Obj("TopLevelBox", root), MenuBox.BoxState.ClosedRight, null);
		// The carousel runs only while its box is open, so "Joy1 Axis 1" on another box does not page it. Made
		// before its box, it starts first (builds its boxes, hooks the centring before the mode button does),
		// then the closed box stops it.
		LevelBoxGroup group = Obj("LevelCarousel", null).AddComponent<LevelBoxGroup>();
		// The level select box is 1000 wide, the same as the clip width of the carousel panel
		// below. Its back box is the top box.
		MenuBox levels = Box(Obj("LevelSelectBox", root), MenuBox.BoxState.ClosedRight, top, 1000);
		group.transform.parent = levels.transform;
		group.transform.localPosition = new Vector3(0, 0, -20);
		levels.runBehaviour = group;
		// The info and instructions boxes are 600 wide, and the instructions box's clip panel is
		// also 600 wide.
		MenuBox info = Box(Obj("LevelInfoBox", root), MenuBox.BoxState.ClosedRight, top, 600);
		MenuBox help = Box(Obj("InstructionsBox", root), MenuBox.BoxState.ClosedRight, top, 600);

		// Splash: open at start, skipped by any key and on every later visit; closes itself after 3 s, then
		// opens the top box; its opening, or the top box's, fades the black cover out.
		MenuBox splash = Box(Obj("SplashBox", root), MenuBox.BoxState.Open, null);
		splash.skippable = true;
		splash.autoSkipOnRepeat = true;
		Label(splash.gameObject, "Label (Splash)", "Press any key");
		Timer(splash, "MenuBoxOpened", MenuBoxEventTimer.EventAction.MenuFadeIn, 0, null);
		Timer(splash, "MenuBoxOpened", MenuBoxEventTimer.EventAction.CloseMenuBoxLeft, 3, splash);
		Timer(splash, "MenuBoxClosedLeft", MenuBoxEventTimer.EventAction.OpenMenuBox, 0, top);

		Timer(top, "MenuBoxOpened", MenuBoxEventTimer.EventAction.MenuFadeIn, 0, null);
		GameObject t = top.gameObject;
		// defaultButton takes the UIButton of the Play button, which opens the level select box.
		top.defaultButton = OpenButton(t, "Button (Levels)", "Play", levels).GetComponent<UIButton>();
		OpenButton(t, "Button (Level Info)", "Level info", info);
		OpenButton(t, "Button (Instructions)", "How to play", help);
		// LevelEditor is the scene name that LevelEditorScene registers.
		BoxButton(t, "Button (Level Editor)", "Level editor", MenuBoxButton.Action.LoadLevelByName).actionArgumentString = "LevelEditor";
		EventButton(t, "Button (Credits)", "Credits", "CreditsPanel_In", 1).AddComponent<DeselectButtonOnPress>();
		Button(t, "Button (Restore Purchases)", "Restore purchases").AddComponent<CheckPurchasesButtonPressed>();
		Button(t, "Button (FB Login)", "Facebook log in").AddComponent<FBLoginButtonPressEvent>();
		Button(t, "Button (FB Logout)", "Facebook log out").AddComponent<FBLogoutButtonPressEvent>();
		Button(t, "Button (FB Test Message)", "Post test message").AddComponent<FBPostTestMessageButtonPressEvent>();

		// Carousel: LevelBoxGroup sits where the panel's view centre is (the panel is clamped to z -20).
		GameObject panel = Obj("LevelPanel", levels.gameObject, 0, 0, -20);
		// The clip is 1000 by 400 and the grid cells are 400 wide, so 1000 / 400 = 2.5 cards fit
		// across the view.
		panel.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 1000, 400);
		GameObject grid = Obj("LevelGrid", panel);
		grid.AddComponent<UIGrid>().cellWidth = 400;
		// The carousel is given its box, drag panel, centring component and grid parent, along
		// with both prefabs from the static fields that Register set.
		group.menuBox = levels;
		group.uiDraggablePanel = panel.AddComponent<UIDraggablePanel>();
		group.uiCenterOnChild = grid.AddComponent<UICenterOnChild>();
		group.levelBoxParent = grid.transform;
		group.levelBoxPrefab = levelBoxPrefab;
		group.levelPackPurchaseBoxPrefab = purchaseBoxPrefab;
		UISprite scores = SpriteButton(levels.gameObject, "Button (Scores)");
		// The scores sprite button gets the carousel to switch and its own sprite.
		LevelBoxModeSwitchButton mode = scores.gameObject.AddComponent<LevelBoxModeSwitchButton>();
		mode.levelBoxGroup = group;
		mode.sprite = scores;
		OpenButton(levels.gameObject, "Button (Levels Back)", "Back", top);

		// Level info panel: three level buttons select a level; the mode button swaps info and scores.
		LevelInfoGUI infoGui = Obj("LevelInfo", info.gameObject).AddComponent<LevelInfoGUI>();
		GameObject infoGroup = Obj("Info", infoGui.gameObject);
		infoGui.levelTitleLabel = Label(infoGroup, "Label (Info Title)", "");
		infoGui.levelUITexture = Obj("Texture (Info Image)", infoGroup).AddComponent<UITexture>();
		infoGui.levelDescriptionLabel = Label(infoGroup, "Label (Info Description)", "");
		infoGui.levelCountLabel = Label(infoGroup, "Label (Levels Unlocked)", "");
		GameObject scoreGroup = Obj("HighScores", infoGui.gameObject);
		infoGui.levelScoreLabel = Label(scoreGroup, "Label (Info Scores)", "");
		// The info box's score list is not stored anywhere. LevelInfoGUI gets only the single
		// scores label.
		ScoreList(scoreGroup, "Info Score");
		// The score group starts hidden, and the mode switch below is given both this group and
		// infoGroup.
		scoreGroup.SetActive(false);
		// The array length sets how many level buttons are made. Each button carries its 0-based
		// index, so The Corridor carries 1.
		string[] names = { "First Steps", "The Corridor", "Two Guards" };
		infoGui.levelButtons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			MenuBoxButton b = BoxButton(info.gameObject, "Button (Level " + (i + 1) + ")", names[i], MenuBoxButton.Action.SelectLevel);
			b.actionArgumentInt = i;
			infoGui.levelButtons[i] = b.gameObject;
		}
		UISprite infoMode = SpriteButton(info.gameObject, "Button (Info Mode)");
		LevelInfoGUIModeSwitchButton infoSwitch = infoMode.gameObject.AddComponent<LevelInfoGUIModeSwitchButton>();
		infoSwitch.infoGroup = infoGroup;
		infoSwitch.highScoresGroup = scoreGroup;
		infoSwitch.sprite = infoMode;
		// This button carries no argument, unlike the SelectLevel buttons above, which each carry
		// an index.
		BoxButton(info.gameObject, "Button (Play Selected)", "Play", MenuBoxButton.Action.LoadSelectedLevel);
		OpenButton(info.gameObject, "Button (Level Info Back)", "Back", top);

		// Instructions: three pages in a centred panel, paged by "Joy1 Axis 1".
		GameObject instructions = Obj("Instructions", help.gameObject);
		instructions.AddComponent<InstructionsBoxGroup>();
		GameObject helpPanel = Obj("InstructionsPanel", instructions);
		// The clip width of 600 equals the grid cell width and the page spacing. Pages sit at x 0,
		// 600 and 1200, so one page fills the view.
		helpPanel.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 600, 400);
		helpPanel.AddComponent<UIDraggablePanel>();
		GameObject helpGrid = Obj("InstructionsGrid", helpPanel);
		helpGrid.AddComponent<UIGrid>().cellWidth = 600;
		helpGrid.AddComponent<UICenterOnChild>();
		string[] pages = { "Take every treasure.", "Keep out of the guards' sight.", "Reach an exit to escape." };
		for (int i = 0; i < pages.Length; i++) {
			GameObject page = Obj("Page " + (i + 1), helpGrid, i * 600);
			page.AddComponent<UIDragPanelContents>();
			page.AddComponent<UILabel>().text = pages[i];
		}
		OpenButton(help.gameObject, "Button (Instructions Back)", "Back", top);

		// Credits: off screen to the left until "CreditsPanel_In".
		GameObject credits = Obj("CreditsPanel", root, -641);
		credits.AddComponent<CreditsPanel>();
		GameObject creditsScroll = Obj("CreditsScroll", credits);
		creditsScroll.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 600, 400);
		// CreditsBox is given the drag panel on the scroll child, not a panel on the credits
		// object.
		credits.AddComponent<CreditsBox>().dragPanel = creditsScroll.AddComponent<UIDraggablePanel>();
		Label(creditsScroll, "Label (Credits)", "Design, code, art and sound: the studio team.");
		// Close fires CreditsPanel_Out, pairing with the CreditsPanel_In that the top box's
		// Credits button fires. Both buttons have a 1 s cooldown and DeselectButtonOnPress.
		EventButton(credits, "Button (Close Credits)", "Close", "CreditsPanel_Out", 1).AddComponent<DeselectButtonOnPress>();

		// Facebook widget with its privacy prompt.
		MenuFacebookWidget fb = Obj("FacebookWidget", root, 0, 300).AddComponent<MenuFacebookWidget>();
		fb.box = Obj("Sprite (Facebook Box)", fb.gameObject).AddComponent<UISprite>();
		fb.nameLabel = Label(fb.gameObject, "Label (Facebook Name)", "");
		GameObject login = Button(fb.gameObject, "Button (Facebook Login)", "Log in");
		login.AddComponent<MenuFacebookLoginButton>();
		fb.buttonLabel = login.GetComponent<UILabel>();
		EventButton(fb.gameObject, "Button (Close Facebook)", "X", "FacebookWidgetClose", 0);
		// The privacy group is offset to (-440, -80) from the widget. The prompt and the agree and
		// view-policy buttons are its children.
		fb.privacyGroup = Obj("PrivacyGroup", fb.gameObject, -440, -80);
		fb.privacyPromptText = Label(fb.privacyGroup, "Label (Privacy Prompt)", "By logging in to Facebook you agree to the privacy policy.");
		Button(fb.privacyGroup, "Button (Agree Policy)", "Agree").AddComponent<MenuFacebookPolicyAgree>();
		Button(fb.privacyGroup, "Button (View Policy)", "View policy").AddComponent<MenuFacebookViewPolicy>();
	}
}
