// The host's part: registers the scenes and prefabs that src loads by name, loads the scene named on the
// command line, then reads commands from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void RegisterAll() {
		MainMenuScene.Register();
		LevelPlayerScene.Register();
		LevelEditorScene.Register();
	}

	public static int Main(string[] args) {
		RegisterAll();
		Application.LoadLevel(args.Length > 0 ? args[0] : "MainMenu");
		Host.RunFrames(1);
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Run(line.Trim())) {
				break;
			}
		}
		Application.Quit();
		return 0;
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Run(string line) {
		string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) {
			return true;
		}
		string arg = parts.Length > 1 ? parts[1] : "";
		switch (parts[0]) {
		case "load": Application.LoadLevel(arg); Host.RunFrames(1); break;
		case "frames": Host.RunFrames(int.Parse(arg)); break;
		case "click": Console.WriteLine(Host.Click(arg) ? "clicked " + arg : "no click on " + arg); Host.RunFrames(1); break;
		case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Host.RunFrames(1); break;
		case "button": Host.PressButton(arg); Host.RunFrames(1); break;
		case "axis": {
			int split = arg.LastIndexOf(' ');
			Host.SetAxis(arg.Substring(0, split), float.Parse(arg.Substring(split + 1), CultureInfo.InvariantCulture));
			Host.RunFrames(1);
			break;
		}
		case "gui": Host.PressGUIButton(arg); Host.RunFrames(1); break;
		case "type": Host.TypeText(arg); Host.RunFrames(1); break;
		case "show": Console.Write(Host.Describe(arg)); break;
		case "quit": return false;
		default: Console.WriteLine("unknown command: " + parts[0]); break;
		}
		return true;
	}
}
