/*
 * Runs the nest scene. Awake fills a static map from prefab name to creation method, and Start
 * collects plant and loot zones. Each frame, Update polls static flags on NestSystem and
 * AccountSystem to create items and loot, request nest data and load neighbor pictures, and once a
 * second it counts down the item timers encoded as strings. Dragging snaps an item to a free plant
 * zone of the matching type, found by a raycast on the "Nest" layer, or makes it follow the mouse.
 * The static PlantZoneItemMap and AllPlantZones drive the smoke and light of each zone.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// UI element manager, handle UI element events.
/// </summary>

public class NestMenu : MonoBehaviour
{
	/// <summary>
	/// Stage values are read by the timer pass in Update: stages 1 to 1000 and HARVESTED_STAGE are
	/// kept in ItemStages.
	/// </summary>
	private const int RIPE_STAGE = 1000;
	public const int CONSTRUCT_STAGE = 999;
	public const int HARVESTED_STAGE = -1;
	public const int OBSTACLE_CLEAR_STAGE = -2;
	/// <summary>
	/// Seconds that must pass before Update runs the next countdown pass over PlantsRemainingTime.
	/// </summary>
	private const float nestStatusCheckTime = 1.0f;
	
	/// <summary>
	/// The cursorMode setter turns each value into cursor visibility and the nestControl.EditMode
	/// flag.
	/// </summary>
	public enum CursorMode {
		SELECT = 0,
		MOVE,
		CLEAR
	};
	
	
	/// <summary>
	/// Keyed by plant zone name, such as "_PlantZone:3". The smoke and light controls index it by
	/// plantZone.name, so every zone in AllPlantZones needs an entry before they run.
	/// </summary>
	public static Dictionary<string, List<string>> PlantZoneItemMap = new Dictionary<string, List<string>>();
	/// <summary>
	/// Null until Start fills it.
	/// </summary>
	public static PlantZone[] AllPlantZones = null;
	/// <summary>
	/// Maps a prefab name to the method name that PrefabInstantiater.InstantiateItem is called
	/// with.
	/// </summary>
	public static Dictionary<string, string> ElementCreationMethodMap = new Dictionary<string, string>();
	/// <summary>
	/// Update reads this and newItemPrefabName when NestSystem.createNewItem is set, so both must
	/// be assigned before that flag is raised.
	/// </summary>
	public static JsonData newItemJsData = null;
	public static string newItemPrefabName = string.Empty;
	
	
	
	private CursorMode currentCursor;
	
	public ResourceValidator resourceValidator;
	public NestControl nestControl;
	public CommonDialog commonDialog;
	public CountDown energyCountDown;
	
	private static NestMenu instance; 
	

	#region Inspector Properties

	public Camera mainCam;
	public UIRoot root;
	
	public InventoryUI inventoryUI;
	
	public AttributeLine[] attrLines;
	
	public CollectionWnd collectionWnd;
	public GetCollectibleWnd getCollectibleWnd;
	/// <summary>
	/// Keyed by lootZoneId. Start fills it, skipping the id -1 and any id already present, so the
	/// first zone found with an id wins.
	/// </summary>
	public Dictionary<int, LootZone> LootZoneMap = new Dictionary<int, LootZone>();
	
	#endregion

	#region State

	/// <summary>
	/// SELECT shows the system cursor and leaves edit mode. MOVE and CLEAR hide it and enter edit
	/// mode. The setter needs nestControl to be assigned.
	/// </summary>
	public CursorMode cursorMode
	{
		get
		{
			return currentCursor;
		}
		set
		{
			currentCursor = value;
			switch ( value)
			{
			case CursorMode.SELECT:
				Screen.showCursor = true;
				nestControl.EditMode = false;
				break;
			case CursorMode.MOVE:
			case CursorMode.CLEAR:
				Screen.showCursor = false;
				nestControl.EditMode = true;
				break;
			}
		}
	}

	public Vector3 initialDragPos = Vector3.zero;
	
	#endregion

	#region Singleton

	/// <summary>
	/// On a cache miss, each object tagged "Nest" is checked and the first with a NestMenu is
	/// cached. If none has one, the field stays null and the search runs again on the next call.
	/// </summary>
	public static NestMenu Instance
	{
		get
		{
			if( instance == null){
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Nest");
				foreach(GameObject obj in objs){
				instance = obj.GetComponent<NestMenu>();
					if(instance != null)
						return instance;
				}
			}
		
			return instance;
		}
	}
	#endregion

	#region Attributes
	
	/// <summary>
	/// Fills every UILabel under root according to its GameObject name, using values from
	/// InventorySystem. It then sets the tip text of TipHooks by name.
	/// </summary>
	public void SetBasicAttribute()
	{
		UILabel[] lbls = root.gameObject.GetComponentsInChildren<UILabel>();
		for(int i = 0; i < lbls.Length; i++) {
			switch (lbls[i].name) {
				case "Level":
					lbls[i].Text = MuseSingleton<InventorySystem>.Instance.levelName + " : " + MuseSingleton<InventorySystem>.Instance.level + " "
						+ MuseSingleton<InventorySystem>.Instance.expName + " : " + MuseSingleton<InventorySystem>.Instance.exp;
					break;
				case "GameCurrency":
					lbls[i].Text = MuseSingleton<InventorySystem>.Instance.gameCurrency.ToString();
					break;
				case "RealCurrency":
					lbls[i].Text = MuseSingleton<InventorySystem>.Instance.realCurrency.ToString();
					break;
                case "Energy":
					lbls[i].Text = MuseSingleton<InventorySystem>.Instance.energyName + " : " + MuseSingleton<InventorySystem>.Instance.energy + " / " + MuseSingleton<InventorySystem>.Instance.maxEnergy;
					break;
				case "Fibre":
					lbls[i].Text = MuseSingleton<InventorySystem>.Instance.fibre.ToString();
					break;
				case "Sap":
					lbls[i].Text = MuseSingleton<InventorySystem>.Instance.sap.ToString();
					break;
			}
			// Sent to every label, including labels whose name matched no case.
			lbls[i].BroadcastMessage("OnLayoutChanged", lbls[i].Root);
		}
		
		TipHook[] tips = root.gameObject.GetComponentsInChildren<TipHook>();
		foreach(TipHook tip in tips) {
			switch (tip.name){
				case "GameCurrencyTipZone":
					tip.tipText = MuseSingleton<InventorySystem>.Instance.gameCurrencyName;
					break;
				case "RealCurrencyTipZone":
					tip.tipText = MuseSingleton<InventorySystem>.Instance.realCurrencyName;
					break;
				case "FibreTipZone":
					tip.tipText = MuseSingleton<InventorySystem>.Instance.fibreName;
					break;
				case "SapTipZone":
					tip.tipText = MuseSingleton<InventorySystem>.Instance.sapName;
					break;
			}
		}
	}

	#endregion

	#region Item Drag

	public GameObject dragObject
	{
		get;
		set;
	}

	public ItemBehavior dragItem
	{
		get;
		set;
	}

	/// <summary>
	/// Called while dragging. It snaps dragObject onto the zone under the mouse if IsValidPlantZone
	/// accepts it, or else moves it to the mouse and clears its plantZone. It needs a
	/// NestObjectType component on dragObject.
	/// </summary>
	public void DragItem()
	{
		if( dragObject == null)
			return;
		
		PlantZone.itemIsDragging = true;
		PlantZone overedPlantZone = null;
		
		NestObjectType itemComponent = dragObject.GetComponent<NestObjectType>();
		
		// isOverPlaceZone also sets the placeZone field, which the next line reads. It is the same
		// zone as overedPlantZone.
		bool overPlaceZone = isOverPlaceZone(out overedPlantZone);
		if(overPlaceZone && IsValidPlantZone(itemComponent.itemTypeId, placeZone.id)){
			dragObject.transform.position = placeZone.gameObject.transform.position;
			itemComponent.plantZone = overedPlantZone;
		}
		else{
			Vector2 pos;
			pos = Input.mousePosition;
			
			// The camera's x position is passed as the distance from the camera for the depth of
			// the world point.
			Vector3 worldPos = mainCam.ScreenToWorldPoint( new Vector3( pos.x, pos.y, mainCam.transform.position.x));
			// Lowers the object by half its local y scale. With a scale of 2, it sits 1 unit below
			// the mouse point.
			Vector3 objectShiftOffset = new Vector3(0, dragObject.transform.localScale.y/2,0);
			dragObject.transform.position = worldPos - objectShiftOffset;
			itemComponent.plantZone = null;
		}
	}
	
	/// <summary>
	/// Only nestControl.EditMode is reset here. The value stored in cursorMode is left as it is.
	/// </summary>
	public void CancelDrag()
	{
		Destroy( dragObject);
		dragObject = null;

		if( dragItem != null)
		{
			dragItem.Cancel();
			dragItem = null;
		}
		nestControl.EditMode = false;
	}
	
	/// <summary>
	/// Casts a ray from the near clip plane through the mouse point and keeps only the first hit on
	/// the "Nest" layer. Another Nest collider in front of a zone makes this return false. The
	/// placeZone field is reset and set as a side effect.
	/// </summary>
	public bool isOverPlaceZone(out PlantZone overedPlantZone)
	{
		Vector3 mousePos = Input.mousePosition;
	    RaycastHit hit;
	    Vector3 start = mainCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, mainCam.nearClipPlane));
	    Vector3 end = mainCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, mainCam.transform.position.x));
	    Vector3 direction = end - start;
	    
		int layer = 1 << LayerMask.NameToLayer("Nest");
		placeZone = null;
		
	    if (Physics.Raycast( start, direction, out hit, Mathf.Infinity, layer)){
	       	placeZone = hit.collider.GetComponent<PlantZone>();
			if(placeZone != null){
				overedPlantZone = placeZone;
				return true;
			}
	    }
		
		overedPlantZone = null;
		return false;
	}
	
	#endregion

	#region Item Put Down

	/// <summary>
	/// Written by isOverPlaceZone and OverPlaceZone and read by DragItem.
	/// </summary>
	private PlantZone placeZone;

	/// <summary>
	/// Runs the same raycast as isOverPlaceZone but only updates placeZone.
	/// </summary>
	private void OverPlaceZone()
	{
		Vector3 mousePos = Input.mousePosition;
	    RaycastHit hit;
	    Vector3 start = mainCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, mainCam.nearClipPlane));
	    Vector3 end = mainCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, mainCam.transform.position.x));
	    Vector3 direction = end - start;
	    
		int layer = 1 << LayerMask.NameToLayer("Nest");
		placeZone = null;

		
	    if (Physics.Raycast( start, direction, out hit, Mathf.Infinity, layer)){
	       	placeZone = hit.collider.GetComponent<PlantZone>();
	    }
	}

	#endregion

	#region ENERGY

	/// <summary>
	/// The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
	/// destroyed.
	/// </summary>
	public void StartRestoreEnergy()
	{
		StartCoroutine(MuseSingleton<InventorySystem>.Instance.RestoreStamina());
	}

	#endregion

	/// <summary>
	/// Nest items use "CommonCreation" and the harvest particle uses "NonNestItemCreation".
	/// Dictionary.Add throws if a key already exists, so this static map can be filled only once.
	/// </summary>
	private void Awake()
	{
		ElementCreationMethodMap.Add("Anthill_Interactive", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_FlockBird", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_Squirrel", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_BirdNest", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_SquirrelHovel", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_Lily", "CommonCreation");
		ElementCreationMethodMap.Add("NewVine8", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_SpringyMushroom", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_ParasitePlant", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_Mangrove", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_SporingFungus", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_GrassClump", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_BushTall", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_BushWide", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_LeafOblong", "CommonCreation");
		ElementCreationMethodMap.Add("Nest_GiantBriars", "CommonCreation");
		ElementCreationMethodMap.Add("MyHarvestParticle", "NonNestItemCreation");
	}

	private void Start()
	{
		AllPlantZones = UnityEngine.Object.FindObjectsOfType(typeof(PlantZone)) as PlantZone[];
		LootZone[] allLootZones = UnityEngine.Object.FindObjectsOfType(typeof(LootZone)) as LootZone[];
		foreach(LootZone lootZone in allLootZones){
			if(lootZone.lootZoneId != -1 && !LootZoneMap.ContainsKey(lootZone.lootZoneId))
				LootZoneMap.Add(lootZone.lootZoneId, lootZone);
		}
		
		resourceValidator = new ResourceValidator();
		PrefabInstantiater instantiater = new PrefabInstantiater();
		string methodName = string.Empty;
		// Needs Awake to have run first, which Unity guarantees, so that the lookup finds the
		// method.
		ElementCreationMethodMap.TryGetValue("MyHarvestParticle", out methodName);
		// Creates one harvest particle at (0, -100, 0).
		instantiater.InstantiateItem(methodName, new object[]{"MyHarvestParticle", new Vector3(0.0f, -100.0f, 0.0f), String.Empty});
		
		// Uses the property so that the cursor is shown and edit mode is off from the start.
		cursorMode = CursorMode.SELECT;
	}
	
	/// <summary>
	/// Splits on '_' and then ':', keeping only pairs whose value parses as an int. For example,
	/// "_id:7_r:30_s:2_w:0" gives {"_id:":7, "_r:":30, "_s:":2, "_w:":0}. The empty leading part is
	/// skipped. A repeated key throws an ArgumentException.
	/// </summary>
	public Dictionary<string, int> ItemNameParser(string name)
	{
		Dictionary<string, int> nameMap = new Dictionary<string, int>();
		string[] internalNames = name.Split('_');
		foreach(string internalName in internalNames){
			int value = 0;
			string[] namePairs = internalName.Split(':');
			if(namePairs.Length == 2 && int.TryParse(namePairs[1], out value)){
				nameMap.Add("_" + namePairs[0] + ":", value);
			}
		}
		return nameMap;
	}
	private string idIndex = "_id:";
	private string readyTimeIndex = "_r:";
	private string stageIndex = "_s:";
	private string witherTimeIndex = "_w:";
	
	/// <summary>
	/// Holds the last object hit under the mouse on any layer. It keeps its old value when the ray
	/// hits nothing.
	/// </summary>
	public static GameObject curMouseOverGameObj = null; 
	
	public GameObject playerHolder;
	
	/// <summary>
	/// The steps run in a fixed order: item creation, the server request, zone effects, loot,
	/// neighbor pictures, new items, the warning, the mouse raycast and then the timer pass.
	/// </summary>
	void Update()
	{
		if(!NestSystem.nestItemCreated && NestSystem.startToCreateItem){
			MuseSingleton<NestSystem>.Instance.ParseDataAndCreateItem();
			NestSystem.startToCreateItem = false;
		}
		
		// Here is to solve the problem of server down but client doesn't drop the connection, then unable to send message to server
		if(NestSystem.ableToSendMessage){
			MuseSingleton<NestSystem>.Instance.GetNestItems();
			MuseLog.Log("[Info] Send request to server for the information of the elements in nest");
			NestSystem.ableToSendMessage = false;
		}
		
		// SmokeControl runs first, and PlantZoneLightControl then sets every zone's light, so the
		// final light state each frame comes from it.
		if(MuseSingleton<NestSystem>.Instance.plantZoneItemMapBuilt && NestSystem.nestItemCreated){
			PlantZoneSmokeControl();
			PlantZoneLightControl();
		}
		
		if(!NestSystem.lootCreated && NestSystem.startToCreateLoot){
			MuseSingleton<NestSystem>.Instance.CreateLootItems();
			NestSystem.startToCreateLoot = false;
			// The loading page jumps to 92 and finishes at 100 only the first time it is shown.
			if(!NestLoadingPage.Instance.hasShownBefore){
				NestLoadingPage.Instance.descriptionText.SetText("Loading loots.");
				NestLoadingPage.Instance.Percentage = 92;
				StartCoroutine(NestLoadingPage.Instance.FinalLoading(100));
			}
		}
		
		if(MuseSingleton<AccountSystem>.Instance.readyToLoadNeighborPic){
			// Uses 1-based positions over the map's keys. For page 1 with 5 per page, positions 6
			// to 10 are loaded if their pictures are not yet loaded.
			int start = NeighborsMenu.NeighborPage * NeighborsMenu.NumInOneNeighborPage + 1;
			int end = (NeighborsMenu.NeighborPage + 1) * NeighborsMenu.NumInOneNeighborPage;
			int index = 1;
			foreach(int neighborIndex in MuseSingleton<AccountSystem>.Instance.NeighborPicLoadedMap.Keys){
				if(index <= end && index >= start && !MuseSingleton<AccountSystem>.Instance.NeighborPicLoadedMap[neighborIndex]){
					StartCoroutine(MuseSingleton<AccountSystem>.Instance.LoadNeighborPics(neighborIndex));
				}
				index++;
			}
			MuseSingleton<AccountSystem>.Instance.readyToLoadNeighborPic = false;
		}

		if(NestSystem.createNewItem){
			PrefabInstantiater instantiater = new PrefabInstantiater();
			string methodName = string.Empty;
			ElementCreationMethodMap.TryGetValue(newItemPrefabName, out methodName);
			// TryGetValue leaves null for an unmapped name, so any unknown prefab falls back to
			// "CommonCreation".
			if(string.IsNullOrEmpty(methodName))
				methodName = "CommonCreation";
			instantiater.InstantiateItem(methodName, new object[]{newItemPrefabName, newItemJsData});
			NestSystem.createNewItem = false;
		}
		
		if(playerHolder == null)
			playerHolder = GameObject.Find("Player");
		// The flag is not cleared here, so a new coroutine starts on every frame while it stays
		// true.
		if(startToShowWarnMsg)
			StartCoroutine(ShowWarnMessage(playerHolder.transform.position + new Vector3(0, 2.0f, -1.5f), "Not enough stamina"));
		
		
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			curMouseOverGameObj = hit.collider.gameObject;
		}

		// Decodes each timer string, counts its ready and wither times down by the whole seconds
		// elapsed (clamped at 0), records withered items and stages, and writes the strings back.
		// Example: with nestTimer at 1.02, "_id:7_r:30_s:2_w:0" becomes "_id:7_r:29_s:2_w:0", and
		// 7 is marked withered.
		if(nestTimer > nestStatusCheckTime){
			MuseSingleton<NestSystem>.Instance.WitheredItemIds.Clear();
			MuseSingleton<NestSystem>.Instance.ItemStages.Clear();
			List<string> updatedRemainingList = new List<string>();
			foreach(string remainTimeItem in MuseSingleton<NestSystem>.Instance.PlantsRemainingTime){
				Dictionary<string, int> internalNameDict = ItemNameParser(remainTimeItem);
				// The indexer throws KeyNotFoundException if a string lacks any of the four keys.
				int itemId = internalNameDict[idIndex];
				int readyRemainingTime = internalNameDict[readyTimeIndex];
				int stage = internalNameDict[stageIndex];
				int witherRemainningTime = internalNameDict[witherTimeIndex];
				
				// Checked before this pass's decrement, so an item that reaches 0 now is reported
				// on the next pass.
				if(witherRemainningTime == 0)
					MuseSingleton<NestSystem>.Instance.WitheredItemIds.Add(itemId);
				
				if(readyRemainingTime > 0){
					// (int) truncation counts 1.02 s as 1, and the fraction is dropped when
					// nestTimer resets.
					if(readyRemainingTime >= (int)nestTimer){
						readyRemainingTime -= (int)nestTimer;
					}
					else{
						readyRemainingTime = 0;
					}
				}
				
				if(witherRemainningTime > 0){
					if(witherRemainningTime >= (int)nestTimer){
						witherRemainningTime -= (int)nestTimer;
					}
					else{
						witherRemainningTime = 0;
					}
				}
				
				// Keeps stages 1 to 1000 and -1. It drops 0, OBSTACLE_CLEAR_STAGE, stages below -1
				// and stages above 1000.
				if((stage > 0 && stage < NestMenu.CONSTRUCT_STAGE) || stage == RIPE_STAGE || stage == HARVESTED_STAGE || stage == NestMenu.CONSTRUCT_STAGE)
					MuseSingleton<NestSystem>.Instance.ItemStages.Add(itemId, stage);
				
				// Written in the same key format so that ItemNameParser can read it back on the
				// next pass.
				string updatedRemainTimeStr = idIndex + itemId.ToString() + readyTimeIndex + readyRemainingTime.ToString() + stageIndex + stage.ToString() + witherTimeIndex + witherRemainningTime.ToString();
				updatedRemainingList.Add(updatedRemainTimeStr);
			}
			
			MuseSingleton<NestSystem>.Instance.PlantsRemainingTime.Clear();
			MuseSingleton<NestSystem>.Instance.PlantsRemainingTime = updatedRemainingList;			
			nestTimer = 0.0f;
		}
		
		// Added after the check, so the pass runs on the first frame after more than one second
		// has built up.
		nestTimer += Time.deltaTime;
	}
	
	/// <summary>
	/// Seconds built up since the last countdown pass.
	/// </summary>
	private float nestTimer;

	/// <summary>
	/// Returns true only if the first hit on the "Nest" layer at in_pos is in_gameObj. hitResult is
	/// filled whenever that layer is hit.
	/// </summary>
	public bool MouseOnNestObject(GameObject in_gameObj, Vector3 in_pos, out RaycastHit hitResult)
	{
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(in_pos);
		int layer = 1 << LayerMask.NameToLayer("Nest");
		if(Physics.Raycast(ray, out hitResult, Mathf.Infinity, layer)){
			if(in_gameObj == hitResult.collider.gameObject)
				return true;
		}
		return false;	
	}
		
	/// <summary>
	/// Returns true if any player is in the Vine, Jump or Fall state.
	/// </summary>
	public bool IsPlayerBlockMode()
	{
		var players = LevelManager.GetPlayers();
        foreach (var player in players)
        {
			var controller = player.CurrentControl;
			if(controller.InState(MState.Vine) || controller.InState(MState.Jump) || controller.InState(MState.Fall)){
				return true;
			}
        }
		
		return false;
	}
	
	public bool startToShowWarnMsg = false;
	
	public bool IsAnyWindowShow()
	{
		return NeighborCareMsg.Instance.IsShow || DetailedMissionMenu.Instance.IsShow || MoreMissionMenu.Instance.IsShow || BuildingMenu.Instance.IsShow || MissionRewardUI.Instance.IsShow || GenernalMsgWnd.Instance.IsShow;

	}
	
	/// <summary>
	/// For example, 3725 gives "01:02:05" and 125 gives "02:05". TimeSpan.Hours only holds 0 to 23,
	/// so 90000 seconds gives "01:00:00".
	/// </summary>
	public string FormatTime(int seconds)
	{		
		long val = (long)seconds;
		
		TimeSpan t = TimeSpan.FromSeconds(val);
		string time = string.Empty;
		
		if(seconds >= 3600)
			time = string.Format("{0:D2}:{1:D2}:{2:D2}",t.Hours, t.Minutes, t.Seconds);
		else
			time = string.Format("{0:D2}:{1:D2}",t.Minutes, t.Seconds);
		
		return time;
	}
		
	/// <summary>
	/// Scans every PlantZone on each call and returns the first one whose squared distance to the
	/// object is under 0.05, a distance under about 0.22. Its id is parsed from the text after
	/// "_PlantZone:" in its name. If the parse fails, the id is left at 0.
	/// </summary>
	public bool IsOnPlantZone(GameObject in_gameObj, out int targetPlantZoneId)
	{
		MuseLog.Log("[Enter] NsetMenu::IsOnPlantZone()");
		PlantZone[] allPlantZone = UnityEngine.Object.FindObjectsOfType(typeof(PlantZone)) as PlantZone[];
		foreach(PlantZone plantZone in allPlantZone){
			if((in_gameObj.transform.position - plantZone.transform.position).sqrMagnitude < 0.05){
				string plantZoneIdStr = plantZone.name.Substring(plantZone.name.IndexOf("_PlantZone:") + "_PlantZone:".Length);
				int.TryParse(plantZoneIdStr, out targetPlantZoneId);
				MuseLog.Log("[Leave] NsetMenu::IsOnPlantZone(), return true");
				return true;
			}
		}
		targetPlantZoneId = -1;
		MuseLog.Log("[Leave] NsetMenu::IsOnPlantZone(), return false");
		return false;
	}
	
	/// <summary>
	/// A zone is valid only if it has no items listed in PlantZoneItemMap, a GameObject named
	/// "_PlantZone:&lt;id&gt;" with a PlantZone exists, and the item's lowercased plantZoneType
	/// equals the zone's.
	/// </summary>
	public bool IsValidPlantZone(int in_itemTypeId, int plantZoneId)
	{
		// A zone with no entry in the map counts as empty.
		if(PlantZoneItemMap.ContainsKey("_PlantZone:" + plantZoneId.ToString()) && PlantZoneItemMap["_PlantZone:" + plantZoneId.ToString()].Count > 0)
			return false;
		
		JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(in_itemTypeId);
		GameObject targetPlantZone = GameObject.Find("_PlantZone:" + plantZoneId);
		if(targetPlantZone != null){
			PlantZone plantZoneScript = targetPlantZone.GetComponent<PlantZone>();
			if(plantZoneScript != null){
				string plantZoneType = string.Empty;
				try{
					// If the item data lacks this key, the exception is logged and the type stays
					// empty, so it matches only a zone whose type is empty.
					plantZoneType = itemData["plantZoneType"].ToString().ToLower();
				}
		        catch (Exception ex)
		        {
					MuseLog.LogWarning("[Warn] Unable to get \"plantZoneType\" from the JsData of nest item type: " + in_itemTypeId);
					MuseLog.Log("Exception: " + ex.Message);
				}
				// Only the item's type is lowercased, so the zone's type must already be in
				// lowercase to match.
				if(plantZoneScript.plantZoneType != plantZoneType){
					MuseLog.Log(string.Format("The plant zone type is {0}, the nest item plant zone type is {1}", plantZoneScript.plantZoneType, plantZoneType));
					return false;
				}
			}
			else{
				MuseLog.LogWarning("[Warn] Unable to find plant zone ID:" + plantZoneId);
				return false;
			}
		}
		else{
			MuseLog.LogWarning("[Warn] Unable to find plant zone ID:" + plantZoneId);
			return false;
		}
		
		return true;
	}

	//helper methods 
	private static Dictionary<string, int> dr, ds, dt;
	/// <summary>
	/// An empty zone turns its smoke on and, when that changes, its light off. An occupied zone
	/// turns its smoke off, and its light is tinted neighborCaredColor if any item's id is in
	/// AllMyCares. Each zone needs a Light and a ParticleEmitter among its children.
	/// </summary>
	private void PlantZoneSmokeControl()
	{
		foreach(PlantZone plantZone in AllPlantZones){
			Light light = plantZone.GetComponentInChildren(typeof(Light)) as Light;			
			ParticleEmitter smoke = plantZone.GetComponentInChildren<ParticleEmitter>();
			if(PlantZoneItemMap[plantZone.name].Count == 0){
				if(smoke.emit == false){
					smoke.emit = true;
					light.enabled = false;
				}
			}
			else{
				foreach(string itemOnZone in PlantZoneItemMap[plantZone.name]){
					if(smoke.emit == true){
						smoke.emit = false;
						light.enabled = false;
					}
					// The Contains check comes first so that the parse lookup cannot miss the
					// "_id:" key.
					if(itemOnZone.Contains(idIndex) && MuseSingleton<NestSystem>.Instance.AllMyCares.Contains(ItemNameParser(itemOnZone)[idIndex])){
						light.color = plantZone.neighborCaredColor;
						light.enabled = true;
						break;
					}
				}
			}
		}
	}
		
	/// <summary>
	/// An empty zone gets the ceiling color for type "ceiling" and the floor color for any other
	/// type. An occupied zone stays lit only when one of its items is cared for.
	/// </summary>
	private void PlantZoneLightControl()
	{
		foreach(PlantZone plantZone in AllPlantZones){
			Light light = plantZone.GetComponentInChildren(typeof(Light)) as Light;
			if(PlantZoneItemMap[plantZone.name].Count == 0){
				switch (plantZone.plantZoneType.ToLower()) {
					case "ceiling":
						light.color = plantZone.ceilingColor;
						break;
					case "floor":
					default:
						light.color = plantZone.floorColor;
						break;
				}
				light.enabled = true;
			}
			else{
				foreach(string itemOnZone in PlantZoneItemMap[plantZone.name]){
					if(itemOnZone.Contains(idIndex) && MuseSingleton<NestSystem>.Instance.AllMyCares.Contains(ItemNameParser(itemOnZone)[idIndex])){
						light.color = plantZone.neighborCaredColor;
						light.enabled = true;
						break;
					}
					// Each item that is not cared for turns the light off. The break above keeps
					// it on after the first item that is cared for.
					light.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing if the particle has no creation method. Otherwise it starts one particle at the
	/// mouse's world point for each player and sends it toward that player.
	/// </summary>
	public void ShowTendEffect()
	{
		string methodName = string.Empty;
		ElementCreationMethodMap.TryGetValue("MyHarvestParticle", out methodName);
		if(methodName != string.Empty && methodName != null){
			var players = LevelManager.GetPlayers();
	        foreach (var player in players)
	        {
				var controller = player.CurrentControl;
				PrefabInstantiater instantiater = new PrefabInstantiater();
				MuseLog.Log("[Info] Try to call method:" + methodName);
				
				Vector2 mousePos = Input.mousePosition;
				Vector3 worldPos = Camera.mainCamera.ScreenToWorldPoint( new Vector3( mousePos.x, mousePos.y, Camera.mainCamera.transform.position.x));
				
				object particle = instantiater.InstantiateItem(methodName, new object[]{"MyHarvestParticle", worldPos, String.Empty});
				GameObject particleObj = particle as GameObject;
				if(particleObj != null)
					StartCoroutine(CollectibleParticleMoving(particleObj, worldPos, controller.gameObject));
			}
		}
	}
	
	/// <summary>
	/// Moves the particle toward the player at 6 units per second. Within about 0.63 units of the
	/// player (sqrMagnitude 0.4), emission stops, and Time.deltaTime is then taken from 3.0 on each
	/// step until it drops below 0, when the particle is hidden and destroyed.
	/// </summary>
	private IEnumerator CollectibleParticleMoving(GameObject in_gameObj, Vector3 initialPos, GameObject tracingPlayer)
	{
		MuseLog.Log("[Enter] CollectibleParticleMoving()");
		
		float speed = 6.0f;
		float keepTimer = 3.0f;
		while(true){
			var direction = (tracingPlayer.transform.position - in_gameObj.transform.position).normalized;
			in_gameObj.transform.position += direction * Time.deltaTime * speed;
			
			// Waits about one frame's duration between steps.
			yield return new WaitForSeconds(Time.deltaTime);
			if((in_gameObj.transform.position - tracingPlayer.transform.position).sqrMagnitude <= 0.4f)
				in_gameObj.particleEmitter.emit = false;
			
			if(!in_gameObj.particleEmitter.emit){
				keepTimer -= Time.deltaTime;
				if(keepTimer < 0.0f){
					in_gameObj.renderer.enabled = false;
					Destroy(in_gameObj);
					break;
				}
			}
		}
		
		MuseLog.Log("[Leave] CollectibleParticleMoving()");
	}
	
	/// <summary>
	/// After 0.15 seconds, shows the general message window with an OK button and the given text.
	/// </summary>
	public IEnumerator ShowWarnMessage(Vector3 pos, string text)
	{
		yield return new WaitForSeconds(0.15f);
		GenernalMsgWnd.Instance.genernalMsgWndType = GenernalMsgWndType.OK;
		GenernalMsgWnd.Instance.SetTitle("Message");
		GenernalMsgWnd.Instance.Content = text;
		GenernalMsgWnd.Instance.IsShow = true;
		MuseLog.Log("[Log] ShowWarnMessage() called");
	}
}
