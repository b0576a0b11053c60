/*
 * Drives the level-editor scene through its GUI panel buttons, typed text and arrow-key cursor
 * moves, then checks the guards, patrols, line renderers and GUI text that the Host reports. Open,
 * Gui, Type and Move each advance frames after their input so the editor reacts before the next
 * step. Numbers reads the drawn waypoint labels from the screen dump. Round checks that a patrol's
 * waypoints are numbered 0 upward and linked in a ring before listing their tiles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest {
	// The editor scene with its level (one guard of two waypoints) loaded; the cursor is on tile (1, 1).
	static void Open() {
		Load("LevelEditor");
		Host.RunFrames(10);
	}

	// Presses a panel button, then lets the next panel draw.
	static void Gui(string label) {
		Host.PressGUIButton(label);
		Host.RunFrames(2);
	}

	static void Type(string text) {
		Host.TypeText(text);
		Host.RunFrames(2);
	}

	static void Move(KeyCode key, int tiles) {
		// One frame after each press, so every press moves the cursor by exactly one tile.
		for (int i = 0; i < tiles; i++) {
			Host.PressKey(key);
			Host.RunFrames(1);
		}
	}

	// The waypoint numbers drawn last frame, each twice (outline, then text), before the editor's own texts.
	static string Numbers() {
		string screen = Screen("-");
		// Everything before the first "GUI: Tile" is waypoint labels; dropping the prefixes and
		// line breaks turns three labels into "0 0 1 1 2 2".
		return screen.Substring(0, screen.IndexOf("GUI: Tile")).Replace("GUI: ", "").Replace("\n", " ").Trim();
	}

	static Guard AddedGuard() {
		// The guard the test added is expected to come last, after the level's own guard.
		return ((Guard[])Object.FindObjectsOfType(typeof(Guard))).Last();
	}

	// The patrol's tiles in order, after checking each waypoint's order number and its loop link.
	static string Round(Patrol patrol) {
		var wps = patrol.Waypoints;
		for (int i = 0; i < wps.Count; i++) {
			Assert.Equal(i, wps[i].order);
			// The modulo closes the ring: with three waypoints, index 2 must link back to index 0.
			Assert.Same(wps[(i + 1) % wps.Count], wps[i].NextWaypoint);
		}
		return string.Join(" ", wps.Select(w => w.x + "," + w.y));
	}

	[Fact]
	public void EachKindOfSecurityIsAddedSelectedAndPatrolViewHidesThePanelUntilBack() {
		Open();
		string[] kinds = { "Guard", "Security Camera", "Motion Sensor", "Pressure Sensor" };
		foreach (string kind in kinds) {
			Gui("Add " + kind);
			// The panel title is the kind with its spaces removed, e.g. "Security Camera" becomes
			// "SecurityCamera", and the title is followed by the Deselect button.
			Assert.Contains("GUI: " + kind.Replace(" ", "") + "\nGUI: Deselect\n", Screen("-"));
			Gui("Deselect");
		}
		// Each Add button creates exactly one object of its kind.
		Assert.Single(Object.FindObjectsOfType(typeof(MotionSensor)));
		Gui("Patrol View");
		Assert.DoesNotContain("Add Security", Screen("-"));
		Gui("Back");
		Assert.Contains("GUI: Add Security\n", Screen("-"));
	}

	[Fact]
	public void WaypointPanelBuildsAndEditsAGuardsPatrol() {
		Open();
		Gui("Add Guard");
		Gui("Select Waypoint");
		Type("5");
		// From the cursor on (1, 1), three moves right give (4, 1); the next two give (6, 1).
		Move(KeyCode.RightArrow, 3);
		Gui("Insert Waypoint After");
		Move(KeyCode.RightArrow, 2);
		Gui("Insert Waypoint After");
		Patrol patrol = AddedGuard().patrol;
		Assert.Equal("1,1 4,1 6,1", Round(patrol));
		Gui("Select Next Waypoint");
		// In these checks the transition time matches the tile distance between neighbouring
		// waypoints: 3 between 1,1 and 4,1, and later 2 between 4,1 and 6,1.
		Assert.Contains("Transition Time:\nGUI: 3\nGUI: Idle Time:\nGUI: 5\n", Screen("-"));
		Gui("Select Waypoint Owner");
		Assert.Contains("GUI: Guard\n", Screen("-"));
		Gui("Select Waypoint");
		Gui("Delete Waypoint");
		Assert.Equal("4,1 6,1", Round(patrol));
		Assert.Contains("Transition Time:\nGUI: 2\n", Screen("-"));
		Gui("Deselect Waypoint");
		Assert.Contains("GUI: Add Security\n", Screen("-"));
	}

	[Fact]
	public void PatrolsAreDrawnAsClosedLinesInTheirOwnColoursWithOrderNumbers() {
		Open();
		Gui("Add Guard");
		Gui("Select Waypoint");
		Move(KeyCode.RightArrow, 4);
		Gui("Insert Waypoint After");
		Move(KeyCode.UpArrow, 2);
		Gui("Insert Waypoint After");
		// One line for the level's guard and one for the added guard, each in its own colour.
		LineRenderer[] lines = GameObject.Find("WaypointRenderer").GetComponentsInChildren<LineRenderer>();
		Assert.Equal(2, lines.Length);
		Assert.NotEqual(lines[0].startColor, lines[1].startColor);
		// The added patrol has three waypoints but its line has four points, because the first
		// point is repeated to close the loop. Tile y is drawn on world z, so the points are
		// (1,1), (5,1), (5,3) and back to (1,1).
		LineRenderer line = lines.Single(l => l.positionCount == 4);
		Assert.Equal(new[] { 1f, 5f, 5f, 1f }, Enumerable.Range(0, 4).Select(i => line.GetPosition(i).x));
		Assert.Equal(new[] { 1f, 1f, 3f, 1f }, Enumerable.Range(0, 4).Select(i => line.GetPosition(i).z));
		// The level guard's labels 0 and 1 come first, then the added guard's 0, 1 and 2, each
		// drawn twice.
		Assert.Equal("0 0 1 1 0 0 1 1 2 2", Numbers());
	}

	[Fact]
	public void InsertAndDeleteKeepOrderAndLoop() {
		Open();
		LevelEditor editor = GameManager.Instance.ActiveLevelEditor;
		Patrol patrol = editor.AddGuard().patrol;
		Waypoint first = patrol.Waypoints[0];
		Move(KeyCode.RightArrow, 2);
		// Both inserts go directly after first. The waypoint at 5,1 lands between 1,1 and the
		// earlier 3,1, which gives the order 1,1 5,1 3,1.
		patrol.InsertWaypointAfter(editor.AddWaypoint(), first);
		Move(KeyCode.RightArrow, 2);
		patrol.InsertWaypointAfter(editor.AddWaypoint(), first);
		Assert.Equal("1,1 5,1 3,1", Round(patrol));
		patrol.RemoveWaypoint(first);
		Assert.Equal("5,1 3,1", Round(patrol));
		patrol.RemoveWaypoint(patrol.Waypoints[1]);
		// A single remaining waypoint must link to itself, since (0 + 1) % 1 is 0.
		Assert.Equal("5,1", Round(patrol));
	}

	[Fact]
	public void StackedWaypointsAreEachNumberedUntilDeleted() {
		Open();
		Gui("Add Guard");
		Gui("Select Waypoint");
		// The cursor is not moved, so all three waypoints stack on 1,1.
		Gui("Insert Waypoint After");
		Gui("Insert Waypoint After");
		Assert.Equal(3, AddedGuard().patrol.Waypoints.Count(w => w.x == 1 && w.y == 1));
		Assert.Equal("0 0 1 1 0 0 1 1 2 2", Numbers());
		Gui("Delete Waypoint");
		Gui("Delete Waypoint");
		// Two deletes leave the added guard one waypoint, "0 0", after the level guard's "0 0 1
		// 1".
		Assert.Equal("0 0 1 1 0 0", Numbers());
	}

	[Fact]
	public void UniqueColoursDifferInHueAndAreFullyBright() {
		Color[] colors = UniqueColorGenerator.GenerateNUniqueColors(6);
		Assert.Equal(6, colors.Distinct().Count());
		// The largest channel of each colour is 1, so no colour is darkened.
		Assert.All(colors, c => Assert.Equal(1f, Mathf.Max(c.r, Mathf.Max(c.g, c.b))));
	}

	[Fact]
	public void IdleTimeStaysWithin0To15AndTextThatIsNotANumberChangesNothing() {
		Open();
		Gui("Add Guard");
		Gui("Select Waypoint");
		Waypoint wp = AddedGuard().patrol.Waypoints[0];
		// 20 is clamped to 15, "abc" leaves the value unchanged, and -3 is clamped to 0.
		Type("20");
		Assert.Equal(15, wp.timeStandingAtWaypoint);
		Assert.Contains("Idle Time:\nGUI: 15\n", Screen("-"));
		Type("abc");
		Assert.Equal(15, wp.timeStandingAtWaypoint);
		Type("-3");
		Assert.Equal(0, wp.timeStandingAtWaypoint);
	}
}
