/*
 * Moves a row of instruction boxes one box left or right with the first joystick's horizontal
 * axis, recentering the panel through UICenterOnChild. Start gathers the child boxes and takes the
 * first as the centered one. Update reads the stick and calls ScrollBoxes, which picks the next
 * box and updates centeredItem.
 */
using UnityEngine;

public class InstructionsBoxGroup : MonoBehaviour
{
	UIDragPanelContents[] contents;
	UICenterOnChild uiCenterOnChild;
	UIDragPanelContents centeredItem;
	
	private float joyScrollTimer = 0f;
	
	// Use this for initialization
	void Start () 
	{
		contents = GetComponentsInChildren<UIDragPanelContents>();
		centeredItem = contents.Length > 0 ? contents[0] : null;
		uiCenterOnChild = GetComponentInChildren<UICenterOnChild>();
		
		if(uiCenterOnChild == null)
		{
			Debug.LogError("InstructionsBoxGroup: No UICenterOnChild component available.");
		}
	}
	
	void Update()
	{
		// Stick input is read only while the group's world x lies within a quarter of Screen.width
		// (integer division) of zero.
		if(Mathf.Abs(transform.position.x) < Screen.width/4)
		{
			joyScrollTimer -= Time.deltaTime;
					
			float joyX = Input.GetAxis("Joy1 Axis 1");
			
			// Releasing the stick clears the timer, so the next push scrolls at once. Holding it
			// past 0.5 repeats every 0.35 seconds, e.g. scrolls at 0, 0.35 and 0.7 seconds.
			if(Mathf.Abs(joyX) < 0.05f)
				joyScrollTimer = 0f;
			
			if(Mathf.Abs(joyX) > 0.5f && joyScrollTimer <= 0f)
			{
				ScrollBoxes(joyX > 0f ? 1 : -1);
				
				joyScrollTimer = 0.35f;
			}
		}
	}
	
	void ScrollBoxes(int itemsToScroll)
	{
		UIDragPanelContents foundBox = null;
		
		// Zero recenters on the current box without moving.
		if(itemsToScroll == 0)
		{
			foundBox = centeredItem;		
		}
		else
		{
			System.Collections.Generic.List<UIDragPanelContents> potentialBoxes = new System.Collections.Generic.List<UIDragPanelContents>();
			
			// Build a list of potential boxes.
			for(int i = 0; i < contents.Length; i++)
			{
				// Candidates lie strictly on the requested side in world x, and the one nearest in
				// 3D distance wins. With none, the centered item stays unchanged.
				if(contents[i].transform.position.x < centeredItem.transform.position.x && itemsToScroll < 0 ||
					contents[i].transform.position.x > centeredItem.transform.position.x && itemsToScroll > 0)
				{
					potentialBoxes.Add(contents[i]);
				}
			}
			
			// Abort if we couldn't find any options.
			if(potentialBoxes.Count <= 0)
			{
				return;
			}
			
			// Find the closest box to the center.
			float closestDistance = float.MaxValue;
			
			for(int i = 0; i < potentialBoxes.Count; i++)
			{
				float distance = Vector3.Distance(centeredItem.transform.position, potentialBoxes[i].transform.position);
		
				if(distance < closestDistance)
				{
					foundBox = potentialBoxes[i];
					closestDistance = distance;
				}
			}
		}
		
		if(foundBox != null)
		{
			centeredItem = foundBox;
			uiCenterOnChild.RecenterOnChild(foundBox.transform);	
		}
	}
}
