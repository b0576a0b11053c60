using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of every test: the example's scenes and prefabs registered once, saved preferences in a file of
/// their own, and the engine and the game's plain singletons cleared before each test.
/// </summary>
public abstract class GameTest {
	static GameTest() {
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "tests-prefs-" + Environment.ProcessId + ".txt"));
		Program.RegisterAll();
		// The game's plain singleton, and the boxes that skip themselves on a second opening for the rest of the program.
		Host.Resetting += () => {
			typeof(GameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(MenuBox).GetField("skipList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		};
	}

	protected GameTest() {
		Host.Reset();
	}

	/// <summary>Loads a scene and runs its first frame, as the example's load command does.</summary>
	protected static void Load(string scene) {
		Application.LoadLevel(scene);
		Host.RunFrames(1);
	}

	protected static string Screen(string prefix = "") {
		return Host.Describe(prefix);
	}

	/// <summary>Keeps every event fired through the GameManager once registered.</summary>
	protected class EventRecorder : IGMEventListener {
		public List<GMEvent> Heard = new List<GMEvent>();
		public void EventFired(GMEvent e) { Heard.Add(e); }
		public GMEvent[] Of(string type) { return Heard.FindAll(e => e.EventType == type).ToArray(); }
	}
}
