using UnityEngine;

/// <summary>
/// Owner of a patrol (a guard): its waypoints live under the waypoint parent.
/// </summary>
public interface IPatrolable {
	Patrol GetPatrol();
	GameObject GetWaypointParent();
	void SetWaypointsVisible(bool visible);
}
