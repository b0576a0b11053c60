/*
 * Builds and runs the horizontal level-select strip: one LevelBox per level in the level
 * collection, plus a purchase box for each pack not yet bought. CreateLevelBoxes runs from Start
 * and again whenever GameManager reports updated in-app purchases. It lays the boxes out with a
 * UIGrid, scrolls the draggable panel to the last selected level and sets the clamp range that
 * Update applies each frame. The centered box is tracked through UICenterOnChild's recenter
 * callback or found by distance, and joystick input or the opening of menuBox recenters the strip.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBoxGroup : MonoBehaviour, IGMEventListener
{	
	public UICenterOnChild uiCenterOnChild;
	public MenuBox menuBox;
	public UIDraggablePanel uiDraggablePanel;
	/// <summary>
	/// Bounds for the panel's local position, set at the end of CreateLevelBoxes and applied in
	/// Update.
	/// </summary>
	Vector3 clampMin;
	Vector3 clampMax;
	public GameObject levelBoxPrefab;
	public GameObject levelPackPurchaseBoxPrefab;
	public Transform levelBoxParent;
	
    List<LevelBox> levelBoxes;
	List<LevelPackPurchaseBox> levelPackPurchaseBoxes;
	LevelBox centeredLevelBox;
	LevelCollection levelCollection;
	LevelTimeDownloader levelTimeDownloader;
	
	private float joyScrollTimer = 0f;
	
	bool levelBoxesCreated = false;
	
	/// <summary>
	/// Falls back to a distance search when no recenter has set the centered box yet; that can
	/// still give null if there are no boxes.
	/// </summary>
	public LevelBox CenteredLevelBox
	{
		get 
		{ 
			if(centeredLevelBox == null)
			{
				FindCenteredLevelBox();
			}			
			
			return centeredLevelBox; 
		}
	}
	
	
	// Use this for initialization
	void Start () 
	{
		GameManager.Instance.RegisterIGMEventListener(this);
		
		UnibillManager unibillManager = UnibillManager.Instance;
		
		if(!levelBoxesCreated)
		{
			CreateLevelBoxes();
		}
		
		// Subscribing before the first Recenter lets that recenter set centeredLevelBox.
		uiCenterOnChild.customOnRecenterBeginning += OnRecenterBeginning;
		uiCenterOnChild.Recenter();
	}
	
	void OnDestroy()
	{
		// Unsubscribes so the center component stops calling into this destroyed group.
		uiCenterOnChild.customOnRecenterBeginning -= OnRecenterBeginning;
	}
	
	void Update()
	{
		if(uiDraggablePanel != null)
		{
			Vector3 newPos = uiDraggablePanel.transform.localPosition;
			// Example: with the last box at local x 2000, x is held between -2900 and 400, while y
			// and z are pinned to 0 and -20.
			newPos.x = Mathf.Clamp (newPos.x, clampMin.x, clampMax.x);
			newPos.y = Mathf.Clamp (newPos.y, clampMin.y, clampMax.y);
			newPos.z = Mathf.Clamp (newPos.z, clampMin.z, clampMax.z);
			uiDraggablePanel.transform.localPosition = newPos;
			
			Vector4 newPanelRange = uiDraggablePanel.panel.clipRange;
			// The clip window's x tracks the opposite of the panel offset, so the visible area
			// stays put while the contents move.
			newPanelRange.x = -newPos.x;
			uiDraggablePanel.panel.clipRange = newPanelRange;
		}
		
		// Toggle content group visibility
		for(int i = 0; i < levelBoxes.Count; i++)
		{
			float distanceToCenter = Vector3.Distance(this.transform.position, levelBoxes[i].transform.position);
			// Only boxes within 3 world units of the group's position keep their content shown.
			levelBoxes[i].contentGroupObject.SetActive(distanceToCenter < 3);
		}
		
		joyScrollTimer -= Time.deltaTime;
				
		float joyX = Input.GetAxis("Joy1 Axis 1");
		
		// Releasing the stick clears the timer. A push past 0.5 scrolls at once and then every
		// 0.35 seconds while held.
		if(Mathf.Abs(joyX) < 0.05f)
			joyScrollTimer = 0f;
		
		if(Mathf.Abs(joyX) > 0.5f && joyScrollTimer <= 0f)
		{
			ScrollBoxes(joyX > 0f ? 1 : -1);
			
			joyScrollTimer = 0.35f;
		}
	}
	
	void ScrollBoxes(int boxesToScroll)
	{
		Transform foundBox = null;
		if(centeredLevelBox == null) FindCenteredLevelBox();
		
		if(boxesToScroll == 0)
		{
			// Zero recenters on the current box, as done when the menu box opens.
			foundBox = centeredLevelBox.transform;
		}
		else
		{			
			List<Transform> potentialBoxes = new List<Transform>();
			
			// Build a list of potential boxes.
			for(int i = 0; i < levelBoxes.Count; i++)
			{
				// Candidates lie strictly left or right of the centered box in world x, and the
				// nearest by 3D distance is chosen. With none, nothing moves.
				if(levelBoxes[i].transform.position.x < centeredLevelBox.transform.position.x && boxesToScroll < 0 ||
					levelBoxes[i].transform.position.x > centeredLevelBox.transform.position.x && boxesToScroll > 0)
				{
					potentialBoxes.Add(levelBoxes[i].transform);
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
				float distance = Vector3.Distance(centeredLevelBox.transform.position, potentialBoxes[i].transform.position);
		
				if(distance < closestDistance)
				{
					foundBox = potentialBoxes[i];
					closestDistance = distance;
				}
			}
		}
		
		if(foundBox != null)
		{
			uiCenterOnChild.RecenterOnChild(foundBox);
			
			// Selecting the play button lets controller input press it directly; boxes without one
			// clear the selection.
			LevelBox levelBox = foundBox.GetComponentInChildren<LevelBox>();
			
			if(levelBox != null && levelBox.playButton != null)
			{
				UICamera.selectedObject = levelBox.playButton.gameObject;
			}
			else
			{
				UICamera.selectedObject = null;
			}
		}
	}
	
	public void EventFired(GMEvent e)
	{
		if(e.EventType == "InAppPurchasesUpdated")
		{
			CreateLevelBoxes();
		}
		else if(e.EventType == "MenuBoxOpened")
		{
			// The cast to object makes this a reference comparison, so only an event whose single
			// argument is this group's own menuBox recenters.
			if(e.EventArgs.Length == 1 && e.EventArgs[0] == (object)menuBox)
			{			
				ScrollBoxes(0);
			}
		}
	}
	
	void CreateLevelBoxes()
	{
		levelBoxesCreated = true;
				
		// Old boxes are deactivated before Destroy, which only takes effect after the current
		// frame, so they vanish at once and do not overlap the new set.
		if(levelBoxes != null)
		{
			for(int i = 0; i < levelBoxes.Count; i++)
			{
				if(levelBoxes[i] != null)
				{
					levelBoxes[i].gameObject.SetActiveRecursively(false);
					Object.Destroy(levelBoxes[i].gameObject);
				}
			}
			
			levelBoxes.Clear();
		}
		else
		{
			levelBoxes = new List<LevelBox>();
		}		
		
		if(levelPackPurchaseBoxes != null)
		{
			for(int i = 0; i < levelPackPurchaseBoxes.Count; i++)
			{				
				levelPackPurchaseBoxes[i].gameObject.SetActiveRecursively(false);
				Object.Destroy(levelPackPurchaseBoxes[i].gameObject);				
			}
			
			levelPackPurchaseBoxes.Clear();
		}
		else
		{
			levelPackPurchaseBoxes = new List<LevelPackPurchaseBox>();
		}
		
		levelCollection = LevelCollection.LoadCollectionDataFromFile("Levels/LevelCollection", true);

		if(levelCollection == null)
		{
			Debug.LogError("LevelBoxGroup: Could not find level collection!");
		}

		int selectedLevel = PlayerPrefs.GetInt("selected_level", -1);
		int selectedPack = PlayerPrefs.GetInt("selected_pack", -1);
		
		LevelBox selectedLevelBox = null;
		LevelBox lastLevelBox = null;
		
		// Add LevelBox for each level.
		for(int p = 0; p < levelCollection.Packs.Length; p++)
		{
			int packId = levelCollection.Packs[p].Id;
			
			int packPurchaseCount = 0;
			
			// On a device whose model string matches, every pack counts as bought.
			if(SystemInfo.deviceModel.Contains("OUYA"))
			{
				packPurchaseCount = 1;
			}
			else
			{
				try
				{
					// Pack 0 needs no purchase. A failed purchase query leaves the count at 0, so
					// that pack stays locked.
					if(packId != 0)
					{
						packPurchaseCount = Unibiller.GetPurchaseCount(levelCollection.Packs[p].PurchaseId);
					}
				}
				catch(System.Exception e)
				{
					Debug.LogError("LevelBoxGroup: Error checking purchase for " + levelCollection.Packs[p].PurchaseId + ", skipping. Error: " + e.Message);					
				}
			}
			
			bool packEnabled = packId == 0 || packPurchaseCount > 0;
			
			// Progress is keyed by the pack's index p in the array, not its Id. The stored value
			// is the highest completed level, so no entry gives 0 and a stored 2 unlocks ids up to
			// 3.
			string desktopLevelsCompletedKey = "pack_level_completed_" + p;
			int highestUnlockedLevel = PlayerPrefs.GetInt(desktopLevelsCompletedKey, -1) + 1;
			
			if(!packEnabled)
			{
				// "B" sorts the purchase box before the pack's "L" level boxes.
				GameObject purchaseBoxObject = Object.Instantiate(levelPackPurchaseBoxPrefab) as GameObject;
				purchaseBoxObject.transform.parent = levelBoxParent;
				purchaseBoxObject.transform.localPosition = Vector3.zero;
				purchaseBoxObject.name = "P" + packId + "Buy";
				LevelPackPurchaseBox purchaseBox = purchaseBoxObject.GetComponent<LevelPackPurchaseBox>();
				purchaseBox.Populate(packId, levelCollection.Packs[p].Name, levelCollection.Packs[p].Description, levelCollection.Packs[p].ImagePath, levelCollection.Packs[p].PurchaseId);
				levelPackPurchaseBoxes.Add(purchaseBox);
			}
			
			for(int l = 0; l < levelCollection.Packs[p].Levels.Length; l++)
			{
				int levelId = levelCollection.Packs[p].Levels[l].Id;

				GameObject levelBoxObject = Object.Instantiate(levelBoxPrefab) as GameObject;
				Vector3 origScale = levelBoxObject.transform.localScale;
				levelBoxObject.transform.parent = levelBoxParent;
				levelBoxObject.transform.localScale = origScale;
				levelBoxObject.transform.localPosition = Vector3.zero; // required to line up nicely, though I don't know why
				// For example, pack 1, level 5 is named "P1L05"; the two-digit id keeps names in
				// level order when the grid sorts them.
				levelBoxObject.name = "P" + packId + "L" + levelId.ToString("00");
				
				LevelBox levelBox = levelBoxObject.GetComponent<LevelBox>();
				
				if(levelBox != null)
				{
					// A level is locked if its id is past the unlock point or its pack is not
					// bought. An unlocked level is told a next level exists unless it is last in
					// its pack, e.g. ids 0 to 8 of a ten-level pack but not 9.
					bool levelUnlocked = levelCollection.Packs[p].Levels[l].Id <= highestUnlockedLevel;
					
					if(!levelUnlocked || !packEnabled)
					{
						levelBox.PopulateLocked(packId, levelCollection.Packs[p].Name);
					}
					else
						levelBox.Populate(
							packId,
							levelCollection.Packs[p].Name,
							levelId,
							levelCollection.Packs[p].Levels[l].Name,
							levelCollection.Packs[p].Levels[l].Description,
							Resources.Load(levelCollection.Packs[p].Levels[l].ImagePath, typeof(Texture2D)) as Texture2D,
							levelCollection.Packs[p].Levels[l].Hash,
							levelCollection.Packs[p].Levels[l].DataPath,
							l < levelCollection.Packs[p].Levels.Length - 1);
					
					// Matches the pack and level that LevelBox.StartLoadLevel last stored.
					if(packId == selectedPack && levelId == selectedLevel)
					{
						selectedLevelBox = levelBox;
					}
					
					levelBoxes.Add(levelBox);
					lastLevelBox = levelBox;
				}
				else
				{
					Debug.LogError("LevelBoxGroup: levelBoxPrefab doesn't contain LevelBox component.");
				}
			}
		}
		
		
		
		UIGrid uiGrid = levelBoxParent.GetComponent<UIGrid>();
		
		if(uiGrid != null)
		{
			// Repositioning places the boxes by sorted name, so box positions are read only after
			// this call.
			uiGrid.sorted = true;
			uiGrid.Reposition();
		}
		
		// Calc boundaries
		float maxClamp = levelBoxes[levelBoxes.Count - 1].transform.localPosition.x;
		
		// default selected level to the first level
		if(selectedLevelBox == null)
		{
			selectedLevelBox = levelBoxes[0];
		}
				
		if(selectedLevelBox != null)
		{
			bool transitionToNextLevel = PlayerPrefs.GetInt("last_level_won", 0) > 0;
			
			float addOn = 0f;
			
			// After a won level the strip moves one extra cell so the next level is centered.
			// Example: a selected box at x 1200 with cell width 400 moves the panel to x -1600 and
			// the clip x to 1600, each clamped between 0 and the last box's x in its direction.
			if(transitionToNextLevel && uiGrid != null)
			{
				addOn = uiGrid.cellWidth;
			}
	
			Vector3 pos = uiDraggablePanel.transform.localPosition;
			pos.x -= selectedLevelBox.transform.localPosition.x + addOn;
			pos.x = Mathf.Clamp(pos.x, -levelBoxes[levelBoxes.Count - 1].transform.localPosition.x, 0f);		
			uiDraggablePanel.transform.localPosition = pos;
			
			// Update panel boundaries
			Vector4 panelRange = uiDraggablePanel.panel.clipRange;
			panelRange.x += selectedLevelBox.transform.localPosition.x + addOn;
			panelRange.x = Mathf.Clamp(panelRange.x, 0f, levelBoxes[levelBoxes.Count - 1].transform.localPosition.x);
			uiDraggablePanel.panel.clipRange = panelRange;
		}
		else
		{
			Debug.Log("LevelBoxGroup: selectedLevelBox == null");
		}
		
		// The centered box is searched after the panel has moved, so it reflects the new position.
		FindCenteredLevelBox();
		
		// Allows 900 units past the last box and 400 before the first.
		clampMin = new Vector3(-levelBoxes[levelBoxes.Count - 1].transform.localPosition.x - 900, 0, -20);
		clampMax = new Vector3(400, 0, -20);
	}
	
	void FindCenteredLevelBox()
	{
		// Nearest to the group's own world position wins; with no boxes the result is null.
		float closestDistance = float.MaxValue;
		LevelBox closestLevelBox = null;
		
		for(int i = 0; i < levelBoxes.Count; i++)
		{
			float distance = Vector3.Distance(levelBoxes[i].transform.position, this.transform.position);
			
			if(distance < closestDistance)
			{
				closestDistance = distance;
				closestLevelBox = levelBoxes[i];
			}
		}
		
		centeredLevelBox = closestLevelBox;
	}
	
	void OnRecenterBeginning(GameObject newCenteredObject)
	{
		LevelBox oldLevelBox = this.centeredLevelBox;
		LevelBox newCenteredLevelBox = null;
		
		if(newCenteredObject != null)
		{
			newCenteredLevelBox = newCenteredObject.GetComponentInChildren<LevelBox>();
			
			// A high-score download for the previous box is dropped once a new box is being
			// centered.
			if(levelTimeDownloader != null)
			{
				Destroy(levelTimeDownloader);
				levelTimeDownloader = null;
			}
		}
		
		this.centeredLevelBox = newCenteredLevelBox;
		
		// Moving away from a box returns it to its info view.
		if(oldLevelBox != centeredLevelBox && oldLevelBox != null)
		{
			oldLevelBox.ShowHighScores(false);
		}
	}
	
	public void SelectLevelBox(LevelBox box)
	{
        
	}
	
	public void ShowHighScoresInClosestLevelBox(bool showHighScores)
	{
		if(centeredLevelBox == null)
		{
			return;
		}
		
		centeredLevelBox.ShowHighScores(showHighScores);
		
		// Any running download is replaced by one for the centered box's level hash and the
		// logged-in user's id, attached to this game object.
		if(UCFacebook.Instance.LoggedIn && centeredLevelBox.LevelHash != null)
		{
			if(levelTimeDownloader != null)
			{
				Destroy(levelTimeDownloader);
				levelTimeDownloader = null;
			}
			
			levelTimeDownloader = LevelTimeDownloader.DownloadHighScoreList(centeredLevelBox.LevelHash, UCFacebook.Instance.Id, gameObject);
		}
	}
}
