/*
 * Marks one point of a patrol route in the level editor, linked to the next point through
 * NextWaypoint and owned by an IPatrolable. Setting the next point recomputes the transit time and
 * reports the change both to the OnWaypointChanged callback and as a GameManager event. Start and
 * OnDestroy fire the created and deleted events. When the waypoint is selected, DrawEditableGUI
 * draws an edit panel whose buttons move the selection through the delegate given to
 * SetChangeSelectedDelegate, so that delegate must be set before the panel is used.
 */
using UnityEngine;
using System;
using System.Xml;

public class Waypoint : MonoBehaviour, IListSelectable, ISelectEditable {
    public const string EVENT_WAYPOINT_CREATED = "EVENT_WaypointCreated";
    public const string EVENT_WAYPOINT_UPDATED = "EVENT_WaypointUpdated";
    public const string EVENT_WAYPOINT_DELETED = "EVENT_WaypointDeleted";

    public const string xmlElementName = "waypoint";
    public int x;
    public int y;
    public int order;
    
    public int roundedTimeToNextWaypoint;
    public int timeStandingAtWaypoint;

    /// <summary>
    /// Static, so every waypoint shares these two fields; SetSelected reloads their text so they
    /// show the selected waypoint.
    /// </summary>
    private static NumberTextField txtTimeInTransit = new NumberTextField();
    private static NumberTextField txtTimeStanding = new NumberTextField();
    
    public Waypoint NextWaypoint {
        get { return nextWaypoint; }
        set {
            nextWaypoint = value;
            // The time is recomputed before listeners hear of the change, so they see the new
            // value.
            CalculateTimeToNextWaypoint();
            CallWaypointChanged();
        }
    }

    public Action<Waypoint> OnWaypointChanged {
        set { onWaypointChanged = value; }
        get { return onWaypointChanged; }
    }

    
    private Waypoint nextWaypoint;
    public IPatrolable waypointOwner; // who owns.

    // For inspecting
    private GameObject selectionTile;

    private Action<ISelectEditable> changeSelectionDelegate;
    private Action<Waypoint> onWaypointChanged;

    public Waypoint(int _x, int _y){
        x = _x;
        y = _y;
        roundedTimeToNextWaypoint = 0;
        timeStandingAtWaypoint = 0;
    }

    // Use this for initialization
    void Awake () {
        selectionTile = gameObject.transform.FindChild("SelectionSquare").gameObject;
    }

    void Start() {
        SendWaypointCreateEvent();
    }

    void OnDestroy() {
        SendWaypointDeleteEvent();
    }

    /// <summary>
    /// Moves the point and clears both times without firing any change event.
    /// </summary>
    public void SetWaypoint(int _x, int _y) {
        x = _x;
        y = _y;
        roundedTimeToNextWaypoint = 0;
        timeStandingAtWaypoint = 0;
    }

    void OnGUI(){

    }

    Vector3 GetScreenPosition(){
        Vector3 position = Camera.mainCamera.WorldToScreenPoint(transform.position);
        // Flips y so the origin is top-left as in GUI coordinates; with a screen height of 768, a
        // point at y 100 ends at y 668.
        position = Vector3.Scale(position, new Vector3(1, -1, 1));
        position += new Vector3(0, Screen.height, 0);
        return position;
    }

    public string GetListSelectableString(int mode) {
        return order + " - (" + x + ", " + y + ") " + roundedTimeToNextWaypoint;
    }

    public void DrawEditableGUI(LevelEditor levelEditor) {
        bool orgEnabled = GUI.enabled;
        GUI.Box(GUIRectTracker.Instance.CreateRect(0f, 100f, 300f, Screen.height - 200), "Edit Waypoint");
        
        float yPos = 120;
        float gap = 5;
        float height = 40;
        float margin = 5;
        // Two columns fit inside the 300-wide box with three 5-unit margins: (300 - 15) / 2 =
        // 142.5 each. Rows start at y 120 and advance 45 per row.
        float width = (300 - margin * 3) / 2;
        
        GUI.Label(new Rect(margin, yPos, width, height), "Transition Time:");
        // The transit time is shown read-only, then GUI.enabled is restored to its value on entry.
        GUI.enabled = false;
        txtTimeInTransit.Draw(new Rect(margin * 2 + width, yPos, width, height), ref roundedTimeToNextWaypoint);
        GUI.enabled = orgEnabled;
        yPos += gap + height;
        GUI.Label(new Rect(margin, yPos, width, height), "Idle Time:");
        // Idle time is held between 0 and 15, and an edit reported by Draw triggers the change
        // notifications.
        if (txtTimeStanding.Draw(new Rect(margin * 2 + width, yPos, width, height), ref timeStandingAtWaypoint, NumberTextField.Clamp(0, 15))) {
            CallWaypointChanged();
        }
        yPos += gap + height;
        
        if (GUI.Button(new Rect(margin, yPos, 300-margin*2, height), "Select Next Waypoint")){
            if (nextWaypoint != null) {
                changeSelectionDelegate(nextWaypoint);
            }
        }
        yPos += gap + height;
        
        if (GUI.Button(new Rect(margin, yPos, 300-margin*2, height), "Insert Waypoint After")) {
            // A new waypoint from the editor is inserted after this one in the owner's patrol,
            // parented under the owner's waypoint object and given the same owner, then selected.
            Waypoint wp = levelEditor.AddWaypoint();
            if (wp != null) {
                waypointOwner.GetPatrol().InsertWaypointAfter(wp, this);
                wp.transform.parent = waypointOwner.GetWaypointParent().transform;
                wp.waypointOwner = waypointOwner;
            }
            
            changeSelectionDelegate(wp);
            
        }
        yPos += gap + height;

        if (GUI.Button(new Rect(margin, yPos, 300 - margin * 2, height), "Select Waypoint Owner")) {
            changeSelectionDelegate((ISelectEditable)waypointOwner);
        }
        yPos += gap + height;

        if (GUI.Button(new Rect(margin, yPos, 300 - margin * 2, height), "Deselect Waypoint")) {
            changeSelectionDelegate(null);
        }
        yPos += gap + height;

        if (GUI.Button(new Rect(margin, yPos, 300-margin*2, height), "Delete Waypoint")){
            if (waypointOwner != null) {
                waypointOwner.GetPatrol().RemoveWaypoint(this);
            }
            // A waypoint whose next is itself would leave the selection on a destroyed object, so
            // the owner is selected instead. Destroying the object then fires the deleted event
            // through OnDestroy.
            if (nextWaypoint != this) {
                changeSelectionDelegate(nextWaypoint);
            } else {
                changeSelectionDelegate((ISelectEditable)waypointOwner);
            }
            Destroy(gameObject);
            
        }
        yPos += gap + height;
    }
    
    
    public void SetSelected(bool isSelected) {
        if (selectionTile != null) {
            // Selecting shows the selection tile and all of the owner's waypoints; deselecting
            // hides them.
            selectionTile.renderer.enabled = isSelected;
        }
        if (waypointOwner != null) {
            waypointOwner.SetWaypointsVisible(isSelected);
        }

        if (isSelected) {
            txtTimeInTransit.Text = String.Empty + roundedTimeToNextWaypoint;
            txtTimeStanding.Text = String.Empty + timeStandingAtWaypoint;
        }
    }

    public void SetChangeSelectedDelegate(System.Action<ISelectEditable> del) {
        changeSelectionDelegate = del;
    }

    public override string ToString() {
        return String.Format(("[Waypoint] x=" + x +" y=" + y +" order=" + order));
    }


    private void CalculateTimeToNextWaypoint() {
        if (nextWaypoint == null) {
            roundedTimeToNextWaypoint = 0;
        } else {
            // Flooring the world distance turns 3.7 into 3; with no next point the time is 0.
            roundedTimeToNextWaypoint = Mathf.FloorToInt(Vector3.Distance(transform.position, nextWaypoint.transform.position));
        }
    }

    private void CallWaypointChanged() {
        // The callback runs first, then the GameManager update event fires either way.
        if (onWaypointChanged != null) {
            onWaypointChanged(this);
        }
        SendWaypointChangeEvent();
    }


    private string XMLElementName(){
        return xmlElementName;
    }
    private GameObject prefabObject(){
        return null;
    } 

    private void ToXML(XmlDocument doc, XmlElement parent){
        }
        
    private void FromXML(XmlElement elt, TiledLevel tiledLevel){
    }

    // EVENTS
    private void SendWaypointChangeEvent() {
        GMEvent waypointChangedEvent = new GMEvent(EVENT_WAYPOINT_UPDATED, this);
        GameManager.Instance.FireEvent(waypointChangedEvent);
    }

    private void SendWaypointCreateEvent() {
        GMEvent waypointCreatedEvent = new GMEvent(EVENT_WAYPOINT_CREATED, this);
        GameManager.Instance.FireEvent(waypointCreatedEvent);
    }

    private void SendWaypointDeleteEvent() {
        GMEvent waypointDeletedEvent = new GMEvent(EVENT_WAYPOINT_DELETED, this);
        GameManager.Instance.FireEvent(waypointDeletedEvent);
    }
}
