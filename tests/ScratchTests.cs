using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchTests : GameTest {
	readonly ITestOutputHelper o;
	public ScratchTests(ITestOutputHelper o) { this.o = o; }
	class L : IGMEventListener { public Action<GMEvent> A; public void EventFired(GMEvent e) { A(e); } }
	void Dump(int f) {
		string s = f + ": ";
		foreach (Guard g in (Guard[])UnityEngine.Object.FindObjectsOfType(typeof(Guard))) s += "G" + g.transform.position + " ";
		var p = GameManager.Instance.ActiveLevelPlayer;
		if (p != null && p.ActivePlayerCharacter != null) s += "P" + p.ActivePlayerCharacter.transform.position + " " + p.CurrentLevelState;
		o.WriteLine(s);
	}
	[Fact]
	public void Trace() {
		string[] cfg = Environment.GetEnvironmentVariable("SCRATCH").Split(';');
		PlayerPrefs.SetInt("play_levelid", int.Parse(cfg[0]));
		PlayerPrefs.SetInt("selected_level", int.Parse(cfg[0]));
		PlayerPrefs.SetInt("selected_pack", 0);
		Load("LevelPlayer_Promo");
		int f = 0;
		GameManager.Instance.RegisterIGMEventListener(new L { A = e => { if (e.EventType != "TileLoaded") { o.WriteLine(f + " EVENT " + e.EventType + " " + (e.EventArgs != null && e.EventArgs.Length > 0 && e.EventArgs[0] is UnityEngine.Object ? ((Component)e.EventArgs[0]).transform.position.ToString() : "")); } } });
		for (int i = 1; i < cfg.Length; i++) {
			string[] c = cfg[i].Split(' ');
			if (c[0] == "f") { int n = int.Parse(c[1]); for (int k = 0; k < n; k++) { Host.RunFrames(1); f++; if (f % 15 == 0) Dump(f); } }
			else if (c[0] == "a") Host.SetAxis(c[1], float.Parse(c[2]));
			else if (c[0] == "e") GameManager.Instance.FireEventWithName(c[1]);
			else if (c[0] == "s") o.WriteLine(f + " SHOW\n" + Host.Describe(c[1]));
			else if (c[0] == "k") Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), c[1]));
		}
	}
}
