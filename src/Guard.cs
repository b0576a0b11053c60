/*
 * Makes a guard follow its patrol on the patrol's game clock and repeat the round. Update works
 * out the guard's position and facing from the clock alone, with no stored walking state. The
 * waypoints sit under a separate parent object. FromXML creates them from the level element, and
 * Reset then puts the guard on the first one.
 */
using System.Xml;
using UnityEngine;

/// <summary>
/// A guard walking its patrol by the patrol's clock: timeStandingAtWaypoint seconds at each
/// waypoint, then roundedTimeToNextWaypoint seconds to the next. Its vision cone (FOVDetector on
/// a child) is on in play mode only. Its level element holds one waypoint element per waypoint.
/// </summary>
public class Guard : Security, IPatrolable, ISaveRestorable {
	private const string WAYPOINT_PREFAB = "Prefabs/Level/Waypoint";

	public Patrol patrol;

	private FOVDetector fovDetector;
	private GameObject waypointParent;
	private bool playMode;
	private bool waypointsVisible = true;
	private bool caught;

	public bool PlayMode {
		get { return playMode; }
		set {
			playMode = value;
			if (fovDetector != null) {
				fovDetector.owner = this;
				fovDetector.enabled = value;
			}
		}
	}

	public bool WaypointsVisible {
		get { return waypointsVisible; }
		set {
			waypointsVisible = value;
			foreach (Waypoint wp in patrol.Waypoints) {
				if (wp != null) {
					wp.GetComponent<MeshRenderer>().enabled = value;
				}
			}
		}
	}

	void Awake() {
		if (patrol == null) {
			patrol = new Patrol();
		}
		fovDetector = GetComponentInChildren<FOVDetector>();
		// Goes through the property so the child detector gets its owner and starts switched off.
		PlayMode = false;
	}

	void OnDestroy() {
		// Fires the patrol's deleted event, then removes the waypoint parent together with every
		// waypoint under it.
		patrol.Delete();
		if (waypointParent != null) {
			Destroy(waypointParent);
		}
	}

	/// <summary>
	/// Back to the first waypoint, walking again.
	/// </summary>
	public void Reset() {
		caught = false;
		if (patrol.Waypoints.Count > 0) {
			transform.position = patrol.Waypoints[0].transform.position;
		}
	}

	public void OnCaughtPlayer() {
		if (!caught) {
			// Playing the grunt only on the first catch keeps it from repeating until Reset;
			// Update also stops moving the guard while caught.
			caught = true;
			MusicManager.Instance.PlayEffect("gruntsound", 1.0f);
		}
	}

	void Update() {
		if (!playMode || caught || patrol.GameTimer == null || patrol.Waypoints.Count == 0) {
			return;
		}
		float roundTime = 0.0f;
		foreach (Waypoint wp in patrol.Waypoints) {
			roundTime += wp.timeStandingAtWaypoint + wp.roundedTimeToNextWaypoint;
		}
		// Folds the clock into one round, for example two waypoints each waiting 2 and travelling
		// 3 give 10, so time 13 becomes t = 3. If every time is zero, no branch below matches and
		// the guard stays where it is.
		float t = roundTime > 0.0f ? patrol.GameTimer.Time % roundTime : 0.0f;
		foreach (Waypoint wp in patrol.Waypoints) {
			Vector3 from = wp.transform.position;
			Vector3 to = wp.NextWaypoint.transform.position;
			// The guard turns only when the next waypoint is somewhere else, because two equal
			// positions give no direction.
			if (to != from) {
				transform.forward = (to - from).normalized;
			}
			if (t < wp.timeStandingAtWaypoint) {
				transform.position = from;
				return;
			}
			t -= wp.timeStandingAtWaypoint;
			// With t = 3, the first waypoint's wait of 2 leaves 1, which is under 3, so the guard
			// is one third of the way to the next waypoint.
			if (t < wp.roundedTimeToNextWaypoint) {
				transform.position = Vector3.Lerp(from, to, t / wp.roundedTimeToNextWaypoint);
				return;
			}
			t -= wp.roundedTimeToNextWaypoint;
		}
	}

	public override void DrawEditableGUI(LevelEditor levelEditor) {
		base.DrawEditableGUI(levelEditor);
		// The button is drawn before the count is checked, so it shows even when the patrol is
		// empty; clicking it then does nothing.
		if (GUI.Button(new Rect(5, 165, 290, 40), "Select Waypoint") && patrol.Waypoints.Count > 0) {
			changeSelectedDelegate(patrol.Waypoints[0]);
		}
	}

	public override void SetSelected(bool isSelected) {
		base.SetSelected(isSelected);
		// A guard's waypoints are visible only while the guard is selected.
		WaypointsVisible = isSelected;
	}

	#region IPatrolable implementation
	public Patrol GetPatrol() {
		return patrol;
	}

	public GameObject GetWaypointParent() {
		// Not a child: the waypoints must stay put while the guard walks.
		if (waypointParent == null) {
			waypointParent = new GameObject(name + "Waypoints");
			// The parent shares the guard's own parent, so the level root holds it too.
			waypointParent.transform.parent = transform.parent;
		}
		return waypointParent;
	}

	public void SetWaypointsVisible(bool visible) {
		WaypointsVisible = visible;
	}
	#endregion

	#region ISaveRestorable implementation
	public string XMLElementName() {
		return "Guard";
	}

	public GameObject prefabObject() {
		return null;
	}

	public void ToXML(XmlDocument doc, XmlElement parent) {
		// Nothing saves levels: the editor has no save.
	}

	public void FromXML(XmlElement elt, TiledLevel tiledLevel) {
		GameObject prefab = Resources.Load(WAYPOINT_PREFAB) as GameObject;
		foreach (XmlNode child in elt.ChildNodes) {
			XmlElement wpElt = child as XmlElement;
			// Skips text, comments and elements of other names; the remaining elements are added
			// to the round in file order.
			if (wpElt == null || wpElt.Name != Waypoint.xmlElementName) {
				continue;
			}
			int x = int.Parse(wpElt.GetAttribute("x"));
			int y = int.Parse(wpElt.GetAttribute("y"));
			GameObject wpObject = (GameObject)Instantiate(prefab, new Vector3(x, 0, y), Quaternion.identity);
			wpObject.transform.parent = GetWaypointParent().transform;
			Waypoint wp = wpObject.GetComponent<Waypoint>();
			wp.SetWaypoint(x, y);
			// The wait attribute is optional; without it the prefab's own wait stays.
			if (wpElt.HasAttribute("wait")) {
				wp.timeStandingAtWaypoint = int.Parse(wpElt.GetAttribute("wait"));
			}
			wp.waypointOwner = this;
			patrol.AddWaypoint(wp);
		}
		Reset();
	}
	#endregion
}
