// The host's part for scene LevelEditor: the scene's objects and inspector values, built in code. It uses the
// level prefabs that LevelPlayerScene registers. No game logic here.
using UnityEngine;

public static class LevelEditorScene {
	public static void Register() {
		Host.RegisterScene("LevelEditor", Build);
	}

	static void Build() {
		new GameObject("_MainCamera").AddComponent<Camera>();
		new GameObject("WaypointRenderer").AddComponent<WaypointRenderer>();
		new GameObject("LevelEditor").AddComponent<LevelEditor>().levelFile = "Levels/Pack0/Level1";
		// The patrol viewer is made beside the editor GUI, so the GUI has a parent of its own.
		GameObject gui = new GameObject("LevelEditorGUI");
		gui.transform.parent = new GameObject("EditorUI").transform;
		gui.AddComponent<LevelEditorGUI>();
	}
}
