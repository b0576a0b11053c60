/*
 * Draws guard patrols as closed coloured lines and labels each waypoint with its order number,
 * kept in step by patrol and waypoint events from GameManager. Patrol events create, redraw or
 * destroy one LineRenderer per patrol and recolour all of them. Waypoint events maintain a map
 * from waypoint coordinates to the waypoints found there. OnGUI draws labels from that map in each
 * patrol's colour and spreads waypoints that share coordinates around a ring. A patrol's Created
 * event has to arrive before its waypoints' events, because both lookups index the patrol maps
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Renders Waypoints in 2D.
 * 
 * Sets up expectations for Event system.
 */
public class WaypointRenderer : MonoBehaviour, IGMEventListener {

	public const string DEFAULT_MATERIAL_PATH = "Materials/PatrolPath";
	public const string DEFAULT_GUISKIN_PATH = "GUI/BuiltinSkinModified/Modified";
	public const float LINE_RENDERER_THICKNESS = 0.1f;

	public Material patrolRenderMaterial;
	public GUISkin guiSkin;
	
	private Dictionary<Vector2, List<Waypoint>> tileToWaypointMap; // Holds waypoints to be rendered (some waypoints will appear stacked)
	private Dictionary<Patrol, LineRenderer> patrolToLineRendererMap; // Keeps track of line renderers
	/// <summary>
	/// Rebuilt by UpdateLineRendererColors; DrawWaypointLabel reads it to get each label's colour.
	/// </summary>
	private Dictionary<Patrol, Color> patrolToColorMap;
	private bool renderWaypoints;
	
	public bool RenderWaypoints {
		
		get { return renderWaypoints; }
		set { renderWaypoints = value; }
	}
	
	
	// Use this for initialization
	void Awake () {
		
		tileToWaypointMap = new Dictionary<Vector2, List<Waypoint>>();
		patrolToLineRendererMap = new Dictionary<Patrol, LineRenderer>();
		patrolToColorMap = new Dictionary<Patrol, Color>();
		renderWaypoints = true;
	}
	
	void Start () {
	
		GameManager.Instance.RegisterIGMEventListener(this);
		
		if (patrolRenderMaterial == null) {
			patrolRenderMaterial = Resources.Load(DEFAULT_MATERIAL_PATH) as Material;
		}
		
		if (guiSkin == null) {
			guiSkin = Resources.Load(DEFAULT_GUISKIN_PATH) as GUISkin;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		if (RenderWaypoints) {
			foreach (KeyValuePair<Vector2, List<Waypoint>> entry in tileToWaypointMap) {
				
				List<Waypoint> currentValue = entry.Value;
				
				// A single waypoint is drawn on its own position, and two or more are spread
				// evenly on a ring 0.25 world units around it, in list order. A list emptied by
				// deletions stays in the map and draws nothing, because its loop runs zero times.
				if (currentValue.Count == 1) {
					DrawWaypointLabel(currentValue[0]);
				} else {
					// Draw as a circle around the waypoint
					
					// Calculate the angle offset for each number
					float rotationSlice = (2*Mathf.PI) / currentValue.Count;
					// In radians, because Mathf.Cos and Mathf.Sin take radians. With 4 labels on a
					// tile the slice is PI/2, giving angles 0, PI/2, PI and 3PI/2.
					float currentRotationRadians = 0;
		
					// Draw Based on Ordering
					for (int i = 0; i < currentValue.Count; ++i) {
						DrawWaypointLabel(currentValue[i], currentRotationRadians, 0.25f);
						currentRotationRadians += rotationSlice;
					}
				}
			}
		}
	}
		
	// ----------------------------------------------------------------------
	// GameManager Event Cycle
	
	public void EventFired(GMEvent e) {
		
		// Each event carries the Patrol or Waypoint as its first argument; the cast throws if it
		// is any other type.
		switch(e.EventType) {
			case "EVENT_PatrolCreated":
				HandlePatrolCreatedEvent((Patrol) e.EventArgs[0]);
				break;
			case "EVENT_PatrolUpdated":
				HandlePatrolUpdatedEvent((Patrol) e.EventArgs[0]);
				break;
			case "EVENT_PatrolDeleted":
				HandlePatrolDeletedEvent((Patrol) e.EventArgs[0]);
				break;
			case "EVENT_WaypointCreated":
				HandleWaypointCreatedEvent((Waypoint) e.EventArgs[0]);
				break;
			case "EVENT_WaypointUpdated":
				HandleWaypointUpdatedEvent((Waypoint) e.EventArgs[0]);
				break;
			case "EVENT_WaypointDeleted":
				HandleWaypointDeletedEvent((Waypoint) e.EventArgs[0]);
				break;
			default:
                break;
		}
	}
	
	// ----------------------------------------------------------------------
	// Created Handling
	
	private void HandlePatrolCreatedEvent(Patrol pat) {
		// Create a LineRenderer to represent this Patrol
		GameObject gameObj = new GameObject();
		// The line's object becomes a child of this renderer, and its points are given in world
		// space.
		LineRenderer lineRenderer = gameObj.AddComponent<LineRenderer>();
		gameObj.transform.parent = transform;
		
		lineRenderer.useWorldSpace = true;
		lineRenderer.material = patrolRenderMaterial;
		lineRenderer.SetWidth(LINE_RENDERER_THICKNESS, LINE_RENDERER_THICKNESS);
		
		// Keep track of it
		patrolToLineRendererMap[pat] = lineRenderer;
		
		// Give unique colors to all LineRenderers
		UpdateLineRendererColors();
		
		UpdateLineRendererToMatchPatrol(pat);
	}
	
	private void HandlePatrolUpdatedEvent(Patrol pat) {
		UpdateLineRendererToMatchPatrol(pat);
	}
	
	/// <summary>
	/// Deactivates and destroys the line's object, drops the entry and recolours the remaining
	/// patrols, which can change the colours they had.
	/// </summary>
	private void HandlePatrolDeletedEvent(Patrol pat) {
		if (patrolToLineRendererMap[pat].gameObject != null) {
			patrolToLineRendererMap[pat].gameObject.SetActiveRecursively(false);
			Destroy(patrolToLineRendererMap[pat].gameObject);
		}
		patrolToLineRendererMap.Remove(pat);
		UpdateLineRendererColors();
	}

	private void HandleWaypointCreatedEvent(Waypoint waypoint) {
		
		AddWaypointToTileToWaypointMap(waypoint);
		// Redrawing the owner's line picks up the new waypoint, which needs the patrol's line
		// renderer to exist already.
		UpdateLineRendererToMatchPatrol(waypoint.waypointOwner.GetPatrol());
	}

	private void HandleWaypointUpdatedEvent(Waypoint waypoint) {
		
	}
	
	private void HandleWaypointDeletedEvent(Waypoint waypoint) {
		// Only the label map changes here; the patrol's line is not redrawn.
		RemoveWaypointFromTileToWaypointMap(waypoint);
	}

	// ----------------------------------------------------------------------
	
	private Vector2 WaypointToTile(Waypoint waypoint) {
		
		return new Vector2(waypoint.x, waypoint.y);
	}
	
	/// <summary>
	/// Colours are handed out one per patrol in dictionary enumeration order, so adding or removing
	/// a patrol can give every patrol a new colour.
	/// </summary>
	private void UpdateLineRendererColors() {
		Debug.Log("Updating Line Renderers in " + this);
		
		patrolToColorMap.Clear();
		
		// Give Each Patrol a unique color
		int n = patrolToLineRendererMap.Keys.Count;
		Color[] colors = UniqueColorGenerator.GenerateNUniqueColors(n);
		int colorIdx = 0;

		foreach (KeyValuePair<Patrol, LineRenderer> entry in patrolToLineRendererMap) {
			
			Patrol currentKey = entry.Key;
			LineRenderer currentValue = entry.Value;
			
			currentValue.SetColors(colors[colorIdx], colors[colorIdx]);
			patrolToColorMap[currentKey] = colors[colorIdx];
			
			colorIdx++;
		}
	}

	private void UpdateLineRendererToMatchPatrol(Patrol patrol) {
		
		LineRenderer lineRenderer = patrolToLineRendererMap[patrol];
		
		// The line is closed: n waypoints need n+1 vertices, with the last one repeating the
		// first, so 3 waypoints give 4 vertices and index 3 returns to waypoint 0. Zero waypoints
		// give no vertices and no closing point.
		int numVertices = patrol.Waypoints.Count;
		if (numVertices > 0) {
			numVertices++;
		}
		
		lineRenderer.SetVertexCount(numVertices);
		for (int i = 0; i < patrol.Waypoints.Count; ++i) {
			Waypoint waypoint = patrol.Waypoints[i];
			// Waypoint x and y map to world x and z, and the line is raised to height 1.
			lineRenderer.SetPosition(i, new Vector3(waypoint.x, 1, waypoint.y));
		}
		
		if (numVertices > 0) {
			lineRenderer.SetPosition(numVertices-1, new Vector3(patrol.Waypoints[0].x, 1, patrol.Waypoints[0].y));
		}
	}
	
	private void AddWaypointToTileToWaypointMap(Waypoint waypoint) {
		List<Waypoint> list;
		
		Patrol patrol = waypoint.waypointOwner.GetPatrol();
		Vector2 key = WaypointToTile(waypoint);
		
		// Waypoints at the same coordinates share one list, and a new spot gets a new list.
		if (tileToWaypointMap.ContainsKey(key)) {
			
			// Just call add
			list = tileToWaypointMap[key];
	        list.Add(waypoint);

		} else {
			
			list = new List<Waypoint>();
	        list.Add(waypoint);      
	        tileToWaypointMap[key] = list;	
		}
	}
	
	private void RemoveWaypointFromTileToWaypointMap(Waypoint waypoint) {
		Vector2 key = new Vector2(waypoint.x, waypoint.y);
		List<Waypoint> list;
		
		if (tileToWaypointMap.TryGetValue(key, out list)) {
			// A key that is not in the map is ignored.
			list.Remove(waypoint);
		}
	}

	private void DrawWaypointLabel(Waypoint waypoint) {
		DrawWaypointLabel(waypoint, false, 0, 0);
	}
	
	private void DrawWaypointLabel(Waypoint waypoint, float offsetRadians, float offsetDistance) {	
		DrawWaypointLabel(waypoint, true, offsetRadians, offsetDistance);
	}
	
	private void DrawWaypointLabel(Waypoint waypoint, bool drawAtOffset, float offsetRadians, float offsetDistance) {
		
		// This will draw the unique index for the Waypoints
		GUIContent content = new GUIContent(waypoint.order.ToString());
		Vector2 size = guiSkin.label.CalcSize(content);
		Camera camera = Camera.main;
		
		Vector2 screenPt;
		
		if (drawAtOffset) {
			// The offset lies in the ground plane, with cos giving the x shift and sin the z
			// shift: 0 radians at distance 0.25 moves the label 0.25 along x.
			screenPt = camera.WorldToScreenPoint(waypoint.transform.position + new Vector3 (offsetDistance * Mathf.Cos(offsetRadians), 0, offsetDistance *  Mathf.Sin(offsetRadians)));
		} else {
			screenPt = camera.WorldToScreenPoint(waypoint.transform.position);
		}
		
		// WorldToScreenPoint counts y up from the bottom while GUI rectangles count down from the
		// top, so y is flipped before the label is centred on the point.
		screenPt.y = Screen.height - screenPt.y;
		Rect labelRect = new Rect(screenPt.x - (size.x/2), screenPt.y - (size.y/2), size.x, size.y);
		
		// This lookup needs the patrol to have a colour entry from UpdateLineRendererColors.
		Color c = patrolToColorMap[waypoint.waypointOwner.GetPatrol()];

		MasterThiefUtility.DrawContentWithStroke(content, labelRect, guiSkin.label, c, Color.black);
	}
}
