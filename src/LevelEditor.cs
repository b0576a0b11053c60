using UnityEngine;

/// <summary>
/// Places security on the level being edited: each Add* puts its prefab on the cursor tile, which
/// the arrow keys move. It loads levelFile into a new "LevelRoot".
/// </summary>
public class LevelEditor : MonoBehaviour
{
	private const string PREFAB_PATH = "Prefabs/Level/";
	
	public string levelFile;
	
	private int cursorX = 1;
	private int cursorY = 1;
	
	private TiledLevel tiledLevel;
	
	void Awake()
	{
		// Set before any Start, so level objects know they are being edited.
		GameManager.Instance.ActiveLevelEditor = this;
	}
	
	void Start()
	{
		tiledLevel = new GameObject("LevelRoot").AddComponent<TiledLevel>();
		tiledLevel.BeginLoadFromFile(levelFile);
	}
	
	void OnDestroy()
	{
		if(GameManager.Instance.ActiveLevelEditor == this)
		{
			GameManager.Instance.ActiveLevelEditor = null;
		}
	}
	
	void Update()
	{
		int x = cursorX;
		int y = cursorY;
		
		if(Input.GetKeyDown(KeyCode.LeftArrow)) x--;
		if(Input.GetKeyDown(KeyCode.RightArrow)) x++;
		if(Input.GetKeyDown(KeyCode.DownArrow)) y--;
		if(Input.GetKeyDown(KeyCode.UpArrow)) y++;
		
		// The cursor stays on the level's tiles.
		if(tiledLevel.GetTile(x, y) != null)
		{
			cursorX = x;
			cursorY = y;
		}
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(Screen.width - 160, 5, 155, 25), "Tile (" + cursorX + ", " + cursorY + ")");
	}
	
	/// <summary>
	/// A guard whose patrol is one waypoint on its tile.
	/// </summary>
	public Guard AddGuard()
	{
		Guard guard = Place("Guard").GetComponent<Guard>();
		Waypoint waypoint = AddWaypoint();
		waypoint.waypointOwner = guard;
		waypoint.transform.parent = guard.GetWaypointParent().transform;
		guard.patrol.AddWaypoint(waypoint);
		return guard;
	}
	
	public SecurityCamera AddSecurityCamera()
	{
		return Place("SecurityCamera").GetComponent<SecurityCamera>();
	}
	
	public MotionSensor AddMotionSensor()
	{
		return Place("MotionSensor").GetComponent<MotionSensor>();
	}
	
	public PressureSensor AddPressureSensor()
	{
		return Place("PressureSensor").GetComponent<PressureSensor>();
	}
	
	/// <summary>
	/// A waypoint on the cursor tile, in no patrol yet: the caller links it.
	/// </summary>
	public Waypoint AddWaypoint()
	{
		Waypoint waypoint = Place("Waypoint").GetComponent<Waypoint>();
		waypoint.SetWaypoint(cursorX, cursorY);
		return waypoint;
	}
	
	private GameObject Place(string elementName)
	{
		GameObject prefab = Resources.Load(PREFAB_PATH + elementName) as GameObject;
		GameObject obj = (GameObject) Instantiate(prefab, new Vector3(cursorX, 0, cursorY), Quaternion.identity);
		obj.name = elementName;
		obj.transform.parent = tiledLevel.transform;
		return obj;
	}
}
