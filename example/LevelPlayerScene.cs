// The host's part for scene LevelPlayer_Promo: the prefabs a level loads and the scene's objects, names and
// inspector values, built in code. No game logic here.
using System;
using UnityEngine;

/// <summary>
/// Builds, in code, the prefabs a level loads and the objects of the LevelPlayer_Promo scene.
/// Register gives Host a builder for the scene and one prebuilt object for each prefab path, so it
/// has to run before the scene loads; Program.RegisterAll runs it before its first LoadLevel. Build
/// adds the camera, music, level player and path ghost, then a UI root that is an open MenuBox.
/// Under that root hang the loading, play, safe, pause, black, win and lose panels, and the hidden
/// ones start at alpha 0. A few small helpers each create one named object under a parent and fill
/// its fields, so each panel reads as a list of its widgets.
/// </summary>
public static class LevelPlayerScene {
	/// <summary>
	/// These are the layers for the thief (8) and for walls and sensor doors (9). The guard's
	/// detection mask is built from the same two constants, so changing either one here also
	/// changes that mask.
	/// </summary>
	const int PlayerLayer = 8, WallLayer = 9;

	public static void Register() {
		Host.RegisterScene("LevelPlayer_Promo", Build);
		// Each prefab is built once, here, from a lambda passed to Host.Build. The thief gets a
		// box collider half a unit on each side and a child Satchel, whose transform
		// PlayerCharacter holds.
		Host.RegisterPrefab("Prefabs/Players/DefaultThief", Host.Build(() => {
			GameObject go = Make("DefaultThief", null, typeof(MeshRenderer), typeof(PlayerCharacter), typeof(LevelPathRecorder));
			go.layer = PlayerLayer;
			go.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
			go.GetComponent<PlayerCharacter>().satchelTransform = Make("Satchel", go.transform).transform;
			return go;
		}));
		Host.RegisterPrefab("Prefabs/Tiles/Floor", Host.Build(() => Make("Floor", null, typeof(MeshRenderer))));
		Host.RegisterPrefab("Prefabs/Tiles/Wall", Host.Build(() => {
			GameObject go = Make("Wall", null, typeof(MeshRenderer), typeof(BoxCollider));
			go.layer = WallLayer;
			return go;
		}));
		// Element registers each marker under Prefabs/Level/ plus its name, for example
		// Prefabs/Level/Treasure. It does this for all eight markers listed here.
		Element("Treasure", typeof(Treasure));
		Element("EndZone", typeof(EndZone));
		Element("StartZone", typeof(StartZone));
		// The layer is set on the object Element returned, which is the same object it registered.
		// Sensor doors therefore share the wall layer and fall inside the guard's mask just as
		// walls do.
		Element("SensorDoor", typeof(SensorDoor)).layer = WallLayer;
		Element("Crackable", typeof(Crackable));
		Element("SecurityCamera", typeof(SecurityCamera));
		Element("MotionSensor", typeof(MotionSensor));
		Element("PressureSensor", typeof(PressureSensor));
		Host.RegisterPrefab("Prefabs/Level/Waypoint", Host.Build(() => {
			GameObject go = Make("Waypoint", null, typeof(MeshRenderer), typeof(Waypoint));
			// The selection square is a child of the waypoint, and its renderer starts switched
			// off.
			Make("SelectionSquare", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
			return go;
		}));
		Host.RegisterPrefab("Prefabs/Level/Guard", Host.Build(() => {
			GameObject go = Make("Guard", null, typeof(MeshRenderer), typeof(Guard));
			FOVDetector fov = Make("FOV", go.transform).AddComponent<FOVDetector>();
			// Bits 8 and 9 give 256 + 512 = 768, so the mask covers the player and wall layers and
			// no others.
			fov.layerMask = (1 << PlayerLayer) | (1 << WallLayer);
			return go;
		}));
		// The door key's flying bits; registered so the quad stays out of the scene.
		GameObject bitQuad = Host.Build(() => Make("Bit", null, typeof(MeshRenderer)));
		// The same bitQuad object is also handed to the door key below as its quad prefab.
		Host.RegisterPrefab("Prefabs/Level/BitQuad", bitQuad);
		Host.RegisterPrefab("Prefabs/Level/DoorKey", Host.Build(() => {
			GameObject go = Make("DoorKey", null, typeof(BoxCollider));
			// As a trigger, the key's collider reports overlaps instead of blocking the player.
			go.GetComponent<BoxCollider>().isTrigger = true;
			BitStreamAnimation bits = Make("BitStream", go.transform, typeof(LineRenderer)).AddComponent<BitStreamAnimation>();
			bits.quadPrefab = bitQuad;
			bits.bitMaterials = new[] { new Material(), new Material() };
			bits.fullMovementTime = 0.5f;
			bits.timeBetweenSpawn = 0.1f;
			DoorKey key = go.AddComponent<DoorKey>();
			// The DoorKey's mesh, timer and glow are separate children of the key, and each of its
			// fields points at one of them.
			key.doorKeyMeshRenderer = Make("KeyMesh", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			key.doorKeyTimerRenderer = Make("KeyTimer", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			key.doorKeyGlow = Make("KeyGlow", go.transform, typeof(MeshRenderer));
			key.bitStreamAnimation = bits;
			return go;
		}));
	}

	/// <summary>The prefab of a level element: a marker with a renderer and a box collider.</summary>
	static GameObject Element(string name, Type kind) {
		// Every element gets a MeshRenderer, a BoxCollider and the given component type on one
		// root object, and it has no children.
		GameObject go = Host.Build(() => Make(name, null, typeof(MeshRenderer), typeof(BoxCollider), kind));
		Host.RegisterPrefab("Prefabs/Level/" + name, go);
		return go;
	}

	static void Build() {
		// The AudioListener is on the player camera, so scene audio is heard from there.
		Make("_MainCamera", null, typeof(Camera), typeof(PlayerCamera), typeof(AudioListener));
		Make("MusicManager", null, typeof(MusicManager));
		Make("CompetitionListFetcher", null, typeof(CompetitionListFetcher));
		// MenuBoxButton wants a MenuBox above it: the root is one, open.
		Transform ui = Make("UI Root", null, typeof(UIRoot), typeof(MenuBox)).transform;
		ui.GetComponent<MenuBox>().initialBoxState = MenuBox.BoxState.Open;

		// Shown while the level loads; made before the LevelPlayer so the bar hears the first tiles.
		GameObject loading = Panel("Loading", ui, true);
		// The slider and LevelLoadProgress share one object under the loading panel, which starts
		// shown.
		Make("LoadingBar", loading.transform, typeof(UISlider), typeof(LevelLoadProgress));

		Make("LevelPlayer", null, typeof(LevelPlayer));
		// Replays a competition entry's path (its entry is fixed in LevelPathPlayer).
		Make("PathGhost", null, typeof(MeshRenderer), typeof(LevelPathPlayer));

		// The play panel starts hidden. The clock label starts at 00:00.00 and the FPS label
		// starts empty until their counters write to them.
		GameObject play = Panel("PlayPanel", ui, false);
		Label("Clock", play.transform, "00:00.00").gameObject.AddComponent<ClockCounter>();
		Label("FPS", play.transform, "").gameObject.AddComponent<FPSCounter>();
		EventButton("PauseButton", play.transform, "Pause", "PauseLevel");
		// DashButtonScript gets its bar sprite, dash_bar scaled to 97 by 20, and its glow object,
		// both as children of the dash button.
		DashButtonScript dash = Make("DashButton", play.transform, typeof(DashButtonScript)).GetComponent<DashButtonScript>();
		dash.dashSlider = Make("DashSlider", dash.transform, typeof(UISprite)).GetComponent<UISprite>();
		dash.dashSlider.spriteName = "dash_bar";
		dash.dashSlider.transform.localScale = new Vector3(97, 20, 1);
		dash.dashGlow = Make("DashGlow", dash.transform, typeof(UISprite));
		// This button gets only BackToEditorButton, with no event string and no scene name.
		Button("BackToEditorButton", play.transform, "Editor").AddComponent<BackToEditorButton>();

		GameObject safe = Panel("SafePanel", ui, false);
		// The sequence label is handed to SafePanel. The three buttons only fire named events,
		// each with the half-second cooldown that EventButton sets.
		safe.AddComponent<SafePanel>().sequenceLabel = Label("SafeSequence", safe.transform, "");
		EventButton("SafeLeftButton", safe.transform, "Left", "BUTTON_LEFT");
		EventButton("SafeMiddleButton", safe.transform, "Middle", "BUTTON_MIDDLE");
		EventButton("SafeRightButton", safe.transform, "Right", "BUTTON_RIGHT");

		GameObject pause = Panel("PausePanel", ui, false);
		EventButton("ResumeButton", pause.transform, "Resume", "ResumeLevel");
		// MainMenu is the scene name that MainMenuScene registers.
		MenuButton(pause, "PauseMenuButton", "Main menu", "MainMenu");

		// The black panel starts at alpha 1, so the scene opens under an opaque black cover.
		Panel("BlackPanel", ui, true).AddComponent<UISprite>().spriteName = "black";

		// WinMenu starts shown and CompetitionMenu starts hidden, both under the hidden WinPanel.
		// Their PanelFaders are handed to the competition button and to the form below.
		GameObject win = Panel("WinPanel", ui, false);
		GameObject winMenu = Panel("WinMenu", win.transform, true);
		GameObject compMenu = Panel("CompetitionMenu", win.transform, false);
		HighScoreDisplay scores = Make("HighScores", winMenu.transform, typeof(HighScoreDisplay)).GetComponent<HighScoreDisplay>();
		scores.background = Make("Background", scores.transform, typeof(UISprite));
		scores.playerScoreGroup = Make("PlayerScore", scores.transform);
		scores.playerScoreCompactPosition = Make("PlayerScoreCompact", scores.transform);
		scores.playerScoreExpandedPosition = Make("PlayerScoreExpanded", scores.transform);
		// The expanded spot sits 60 units above the compact spot, which stays at the origin of the
		// score display.
		scores.playerScoreExpandedPosition.transform.localPosition = new Vector3(0, 60, 0);
		scores.highScoresGroup = Make("HighScoreRows", scores.transform);
		scores.headingLabel = Label("Heading", scores.highScoresGroup.transform, "Friends' best times");
		// There are five rows. Index i holds the row numbered i + 1, so index 0 reads "1." and
		// index 4 reads "5.".
		scores.numberLabels = new UILabel[5];
		scores.nameLabels = new UILabel[5];
		scores.timeLabels = new UILabel[5];
		for (int i = 0; i < 5; i++) {
			scores.numberLabels[i] = Label("Number" + i, scores.highScoresGroup.transform, (i + 1) + ".");
			scores.nameLabels[i] = Label("Name" + i, scores.highScoresGroup.transform, "");
			scores.timeLabels[i] = Label("Time" + i, scores.highScoresGroup.transform, "");
		}
		scores.mainMenuButton = MenuButton(winMenu, "WinMenuButton", "Main menu", "MainMenu");
		scores.nextLevelButtonButton = scores.mainMenuButton;
		Button("ShareButton", winMenu.transform, "Share").AddComponent<FBPostScreenshotButton>();
		Button("FacebookLoginButton", winMenu.transform, "Log in").AddComponent<FBLoginButtonPressEvent>();
		CompScoreMenuButton compButton = Button("CompetitionButton", winMenu.transform, "Competition").AddComponent<CompScoreMenuButton>();
		// Panel always adds a PanelFader, so these lookups find one for both menus.
		compButton.compScoreMenu = compMenu.GetComponent<PanelFader>();
		compButton.winMenu = winMenu.GetComponent<PanelFader>();

		CompetitionForm form = compMenu.AddComponent<CompetitionForm>();
		form.winMenu = winMenu.GetComponent<PanelFader>();
		form.nameLabel = Label("CompName", compMenu.transform, "");
		form.emailLabel = Label("CompEmail", compMenu.transform, "");
		form.acceptCheckbox = Make("AcceptBox", compMenu.transform, typeof(UICheckbox)).GetComponent<UICheckbox>();
		form.agreeCheckSprite = Make("AcceptCheck", form.acceptCheckbox.transform, typeof(UISprite)).GetComponent<UISprite>();
		GameObject enter = Button("CompetitionEnterButton", compMenu.transform, "Enter");
		enter.AddComponent<CompetitionEnterButton>().compForm = form;
		// The UIButton is on the enter object itself, while its caption is the child that Button
		// made, named CompetitionEnterButtonLabel. GetComponentInChildren returns that child
		// because the button object has no UILabel of its own.
		form.submitButton = enter.GetComponent<UIButton>();
		form.submitButtonLabel = enter.GetComponentInChildren<UILabel>();
		form.errorLabel = Label("CompError", compMenu.transform, "");
		form.successLabel = Label("CompSuccess", compMenu.transform, "");
		EventButton("CompetitionRestartButton", compMenu.transform, "Restart", "RestartLevel");

		GameObject lose = Panel("LosePanel", ui, false);
		Label("LoseText", lose.transform, "Caught!");
		// Retry loads this same scene again by its registered name.
		MenuButton(lose, "RetryButton", "Retry", "LevelPlayer_Promo");
		MenuButton(lose, "LoseMenuButton", "Main menu", "MainMenu");
	}

	static GameObject Make(string name, Transform parent, params Type[] kinds) {
		// The GameObject constructor adds each listed component. A null parent leaves the object
		// at the scene root.
		GameObject go = new GameObject(name, kinds);
		go.transform.parent = parent;
		return go;
	}

	static UILabel Label(string name, Transform parent, string text) {
		UILabel label = Make(name, parent, typeof(UILabel)).GetComponent<UILabel>();
		label.text = text;
		return label;
	}

	static GameObject Button(string name, Transform parent, string caption) {
		GameObject go = Make(name, parent, typeof(UIButton));
		// The caption is a child named after the button plus "Label", for example
		// PauseButtonLabel.
		Label(name + "Label", go.transform, caption);
		return go;
	}

	static void EventButton(string name, Transform parent, string caption, string eventName) {
		ButtonPressEvent press = Button(name, parent, caption).AddComponent<ButtonPressEvent>();
		press.eventString = eventName;
		// Every event button in this scene gets the same 0.5 s cooldown.
		press.buttonCooldownOnClick = 0.5f;
	}

	/// <summary>A button loading a scene.</summary>
	static GameObject MenuButton(GameObject panel, string name, string caption, string scene) {
		// The action loads the scene whose name is given in actionArgumentString.
		MenuBoxButton button = Button(name, panel.transform, caption).AddComponent<MenuBoxButton>();
		button.actionType = MenuBoxButton.Action.LoadLevelByName;
		button.actionArgumentString = scene;
		return button.gameObject;
	}

	/// <summary>A UI panel that PanelFader fades by name; hidden ones start faded out.</summary>
	static GameObject Panel(string name, Transform parent, bool shown) {
		GameObject go = Make(name, parent, typeof(UIPanel), typeof(PanelFader));
		go.GetComponent<PanelFader>().fadeSpeed = 2f;
		// Panels differ only in their starting alpha: 1 if shown, 0 if hidden. All of them get a
		// fade speed of 2.
		go.GetComponent<UIPanel>().alpha = shown ? 1f : 0f;
		return go;
	}
}
