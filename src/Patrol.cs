using System.Collections.Generic;

/// <summary>
/// A guard's round: its waypoints in order, each one's NextWaypoint the following one and the
/// last one's the first. Fires created, updated and deleted events with itself.
/// </summary>
public class Patrol {
	private const string EVENT_PATROL_CREATED = "EVENT_PatrolCreated";
	private const string EVENT_PATROL_UPDATED = "EVENT_PatrolUpdated";
	private const string EVENT_PATROL_DELETED = "EVENT_PatrolDeleted";

	private List<Waypoint> waypoints = new List<Waypoint>();

	public List<Waypoint> Waypoints {
		get { return waypoints; }
	}

	/// <summary>
	/// The clock the guard walks the patrol by.
	/// </summary>
	public GameTimer GameTimer { get; set; }

	public Patrol() {
		GameManager.Instance.FireEvent(new GMEvent(EVENT_PATROL_CREATED, this));
	}

	/// <summary>
	/// Adds a waypoint at the end of the round.
	/// </summary>
	public void AddWaypoint(Waypoint wp) {
		waypoints.Add(wp);
		Relink();
	}

	public void InsertWaypointAfter(Waypoint wp, Waypoint after) {
		waypoints.Insert(waypoints.IndexOf(after) + 1, wp);
		Relink();
	}

	public void RemoveWaypoint(Waypoint wp) {
		if (waypoints.Remove(wp)) {
			Relink();
		}
	}

	/// <summary>
	/// Called when the patrol's owner goes.
	/// </summary>
	public void Delete() {
		GameManager.Instance.FireEvent(new GMEvent(EVENT_PATROL_DELETED, this));
	}

	private void Relink() {
		for (int i = 0; i < waypoints.Count; i++) {
			waypoints[i].order = i;
			waypoints[i].NextWaypoint = waypoints[(i + 1) % waypoints.Count];
		}
		GameManager.Instance.FireEvent(new GMEvent(EVENT_PATROL_UPDATED, this));
	}
}
