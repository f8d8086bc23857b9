/*
 * Client-side inventory that sends inventory, use, buy, collectible and turn-in requests to the
 * server. It keeps counts in a two-level table: item category, then item id, then count, with each
 * item's category looked up from the shared item data. Basic attributes such as level, energy and
 * currencies live in the same table under the "basic attributes" category, keyed by numeric type
 * id. Server replies go through UpdateInventory into ChangeInventory or SetBasicAttribute, which
 * call per-id handlers with the change actually applied. Initialize must run before requests are
 * sent, and SetInventory needs the user items reply before it builds the table and spawns the
 * player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Receives an item or attribute id and the signed amount by which its stored value actually
/// changed.
/// </summary>
public delegate void ItemUpdateHandler(int itemId, int alter);

public class InventorySystem : SystemBase<InventorySystem>
{
	#region inventory Property

	/// <summary>
	/// Seconds between each single point of energy regained by RestoreStamina.
	/// </summary>
	private const float staminaRestoreTime = 300.0f;
	/// <summary>
	/// Cleared when an inventory request is sent and set when its reply arrives. SetInventory does
	/// nothing while it is false.
	/// </summary>
	private bool isGotItem;
	/// <summary>
	/// Maps a category name to a Hashtable of item id to count. It is rebuilt from scratch on each
	/// successful inventory reply.
	/// </summary>
	private Hashtable inventory;
	/// <summary>
	/// Item id to count pairs from the last inventory reply, copied into inventory by SetInventory.
	/// </summary>
	private Dictionary<int, int> items;

	/// <summary>
	/// Maps a category name to a Hashtable of item id to ShopItem, filled by SetStoreItems.
	/// </summary>
	private Hashtable store;
	/// <summary>
	/// True while a collectibles request is pending, so GetCollectible does not send a second one.
	/// </summary>
	private bool getingCollectibles;
	private bool showCollection;

	/// <summary>
	/// Maps a plant zone id to the key of the object most recently planted there, in the form built
	/// in OnUseBuyItem.
	/// </summary>
	public Dictionary<int, string> itemIsPut= new Dictionary<int,string> ();

	#region Getters and Setters

	/// <summary>
	/// Gives the display name for the level attribute from the item data, or the literal fallback
	/// when the lookup fails. The other name properties below work the same way with their own type
	/// ids.
	/// </summary>
	public string levelName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 4, out name, out error );		
			name = success ? name : "Level";
			return name;
		}
	}

	public int level {
		get {
			return GetBasicAttribute (4);
		}
		// Like the other attribute setters, this writes through SetBasicAttribute, so it does
		// nothing if the attribute was never loaded. It then refreshes the menu's attribute
		// display.
		set {
			SetBasicAttribute (4, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string expName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 3, out name, out error );		
			name = success ? name : "Exp";
			return name;
		}
	}

	public int exp {
		get {
			return GetBasicAttribute (3);
		}
		set {
			SetBasicAttribute (3, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string energyName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 7, out name, out error );		
			name = success ? name : "Energy";
			return name;
		}
	}

	public int energy {
		get {
			return GetBasicAttribute (7);
		}
		set {
			SetBasicAttribute (7, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string maxEnergyName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 6, out name, out error );		
			name = success ? name : "MaxEnergy";
			return name;
		}
	}

	public int maxEnergy {
		get {
			return GetBasicAttribute (6);
		}
		set {
			SetBasicAttribute (6, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string gameCurrencyName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 1, out name, out error );		
			name = success ? name : "GameCurrency";
			return name;
		}
	}

	public int gameCurrency {
		get {
			return GetBasicAttribute (1);
		}
		set {
			SetBasicAttribute (1, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string realCurrencyName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 2, out name, out error );		
			name = success ? name : "RealCurrency";
			return name;
		}
	}

	public int realCurrency {
		get {
			return GetBasicAttribute (2);
		}
		set {
			SetBasicAttribute (2, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string fibreName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 8, out name, out error );		
			name = success ? name : "Fibre";
			return name;
		}
	}

	public int fibre {
		get {
			return GetBasicAttribute (8);
		}
		set {
			SetBasicAttribute (8, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	public string sapName {
		get {
			var name = string.Empty;
			var error = string.Empty;
			var success = MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId( 9, out name, out error );		
			name = success ? name : "Sap";
			return name;
		}
	}

	public int sap {
		get {
			return GetBasicAttribute (9);
		}
		set {
			SetBasicAttribute (9, value);
			NestMenu.Instance.SetBasicAttribute ();
		}
	}

	#endregion

	/// <summary>
	/// Multicast handlers per id. A key exists only while at least one handler is registered.
	/// </summary>
	private Dictionary<int, ItemUpdateHandler> eventHandlers = new Dictionary<int, ItemUpdateHandler> ();
	/// <summary>
	/// Collectible sets by set id. Each set is built once; after that only its item counts are
	/// synchronized.
	/// </summary>
	private Dictionary<int, CollectibleItem> collectibleSets = new Dictionary<int, CollectibleItem>();
	public Dictionary<int, CollectibleItem> collection { get { return collectibleSets; } }
	#endregion
	/// <summary>
	/// Creature kinds for the player, rebuilt by SetInventory from items in the creavures category.
	/// </summary>
	public List<Creavure> creavureList;
	
	public override void Initialize ()
	{
		// Repeat calls are ignored, so the callbacks and the energy handler are not registered
		// twice.
		if(isInitialize) return;
		systemName = "InventoryHandler";

		RegisterCallback ("getInventories",new MessageHandler (OnGetUserItems));
		// Use and buy replies share one handler, which reads the same mission, loot, planting and
		// inventory change fields from either.
		RegisterCallback ("use", new MessageHandler (OnUseBuyItem));
		RegisterCallback ("buy", new MessageHandler (OnUseBuyItem));
		RegisterCallback ("getCollectibles", new MessageHandler (OnGetCollectibles));
		RegisterCallback ("turnInCollectibleSet", new MessageHandler (OnTurnInResult));
		// Type id 7 is the energy attribute, so any energy change refreshes the countdown text.
		RegisterUpdateHandler(7, new ItemUpdateHandler(this.EnergyUpdate));

		isInitialize = true;
	}

	public void GetUserItems()
	{
		if (!isInitialize) return;
		isGotItem = false;
		SendRequest ("getInventories", null);
	}
	
	public void SendUseItem(int itemId, int plantZoneId)
	{
		MuseLog.Log("[Enter] InventorySystem::SenduseItem()");
		Hashtable paramEntries = null;

		// Non-positive ids are rejected before any request is built.
		if (itemId <= 0)
		{
			MuseLog.Log("[Leave] itemID (" + itemId + ") <= 0");
			return;
		}

		paramEntries = new Hashtable ();
		paramEntries ["itemId"] = itemId;
		
		// A negative zone id means the request carries no plantZoneId.
		if (plantZoneId >= 0) 
		{
			paramEntries ["plantZoneId"] = plantZoneId;
		}
		 
		SendRequest ("use", paramEntries);

		MuseLog.Log("[Leave] InventorySystem::SenduseItem()");
	}
	
	private void OnUseBuyItem (string action, bool success, JsonData data, string error)
	{
		MuseLog.Log("[Enter] InventorySystem::OnUseBuyItem() - " + action);
		// On failure nothing is applied, and the local inventory stays as it was.
		if (!success) 
		{
			MuseLog.LogError ("[Error] Failed when OnUseBuyItem(), message: " + error);
			MuseLog.Log("[Leave] InventorySystem::OnUseBuyItem()");
			return;
		}

		if (data.Contains("newMissions") && MuseSingleton<MissionSystem>.Instance.IsInitialized)
		{
			MuseSingleton<MissionSystem>.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");
		}
		
		if (data.Contains("completedMissions") && MuseSingleton<MissionSystem>.Instance.IsInitialized)
		{
			MuseSingleton<MissionSystem>.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");
		}
		
		if (data.Contains("progressMissions") && MuseSingleton<MissionSystem>.Instance.IsInitialized)
		{
			MuseSingleton<MissionSystem>.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");
		}

		// Loot data is parsed only when the nest system is ready; otherwise newLoots is not
		// applied here.
		if (data.Contains("newLoots") && MuseSingleton<NestSystem>.Instance.IsInitialized)
		{
			NestSystem.lootCreated = false;
			MuseSingleton<NestSystem>.Instance.ParseLoots(data["newLoots"]);
		}

		// These are defaults for the planted fields. int.TryParse sets each one to 0 when its
		// field does not parse, so the defaults only last when the list is empty.
		int id = -1;
		int readyTime = -2;
		int stage = 0;
		int witherTime = -1;
		int plantZoneId = -1;
		int plantItemLevel = 0;
		
		// Any exception while reading plantedObjects or its entries logs a warning and returns
		// before realInventoryChange is applied.
		try 
		{
			JsonData temp = data["plantedObjects"];
			foreach (JsonData name in temp)
			{ 	
				int.TryParse( name["id"].ToString(), out id );
				int.TryParse(name["readyTime"].ToString(), out readyTime);
				int.TryParse(name["stage"].ToString(), out stage);
				int.TryParse(name["item"]["id"].ToString(), out plantItemLevel);
				int.TryParse(name["witherTime"].ToString(), out witherTime);
				int.TryParse(name["plantZoneId"].ToString(), out plantZoneId);
				MuseLog.Log("[Info] The item id drag from inventory to nest is: " + id);

				// For planted object 12 holding item 5, the key is _id:12_itemId:5.
				string myItemNameKey = "_id:" + id.ToString() + "_itemId:" + plantItemLevel.ToString();
				
				// A zone planted again takes the new object's key.
				itemIsPut[plantZoneId] = myItemNameKey;	

				// The key is recorded only for zones the menu already has an entry for.
				if ( NestMenu.PlantZoneItemMap.ContainsKey("_PlantZone:" + plantZoneId) )
				{
					NestMenu.PlantZoneItemMap["_PlantZone:" + plantZoneId].Add( myItemNameKey );	
				}
				
				if (MuseSingleton<NestSystem>.Instance.IsInitialized)
				{
					// Encodes id, ready time, stage and wither time, for example
					// _id:12_r:600_s:1_w:900, and adds it to the nest system's PlantsRemainingTime
					// list.
					string tmpPlantNameKey = "_id:" + id.ToString() + "_r:" + readyTime.ToString() + "_s:" + stage.ToString() + "_w:" + witherTime.ToString();
					MuseSingleton<NestSystem>.Instance.PlantsRemainingTime.Add(tmpPlantNameKey );
					
					MuseLog.Log("[Info] Add item id: "+ id + " ,ready time: " + readyTime + " ,stage: " + stage + " ,and wither time: " + witherTime + " to NestSystem PlantsRemainingTime");
				}
			}
		}
		catch
		{
			MuseLog.Log("[Warn] Unable to find plantedObject or inventoryChange in received JsonData");
			return;
		}

		// Inventory changes are applied only after the planting data has been read without error.
		JsonData inventoryData = data["realInventoryChange"];
		
		UpdateInventory(inventoryData, false);
		MuseLog.Log("[Leave] InventorySystem::OnUseBuyItem()");
	}
	#region Buy

	public bool BuyItem( int itemId, int plantZoneId )
	{
		// The local check against owned counts fails fast without a request. A return of true only
		// means the request was sent; OnUseBuyItem handles the reply.
		if(! CheckCanBuy(itemId))
		{
			return false;
		}
		Hashtable paramEntries = new Hashtable ();
		paramEntries ["itemId"] = itemId;
		
		if (plantZoneId >= 0) 
		{
			paramEntries ["plantZoneId"] = plantZoneId;
		}
		  
		SendRequest ("buy",paramEntries);
		return true;
	}

	#endregion

	#region Collectibles
	public void GetCollectible(bool showWnd)
	{
		// Ignored before Initialize and while an earlier request is still pending.
		if (!isInitialize || getingCollectibles) return;
		showCollection = showWnd;
		getingCollectibles = true;
		SendRequest ("getCollectibles", null);
	}

	private void OnGetCollectibles (string action, bool success, JsonData data, string error)
	{
		MuseLog.Log("[Enter] InventorySystem::OnGetCollectibles() - " + action);
		// Reset first so that a failed reply does not block later requests.
		getingCollectibles = false;
		if (!success) 
		{
			MuseLog.LogError ("[Error] Failed when OnGetCollectibles(), message: " + error);
			MuseLog.Log("[Leave] InventorySystem::OnGetCollectibles()");
			return;
		}

		// Each entry is one collectible set. A set whose fields cannot be read, or whose items are
		// null, is skipped without affecting the others.
		for(int i = 0; i < data.Count; i++) 
		{
			int id = 0;
			bool exchangeable = false;
			JsonData items;
			string itemName;
			JsonData rewards;

			try 
			{
				id = (int)data[i]["id"];
				exchangeable = (bool)data[i]["exchangeable"];
				items = data[i]["items"];
				itemName = (string)data[i]["name"];
				rewards = data[i]["rewards"];
				if(items == null)
				{
					MuseLog.LogWarning("[Warn] Items of set \"" + itemName + "\" is null!!");
					continue;
				}
			}
			catch 
			{
				MuseLog.LogWarning("[Warn] Unable to parse data in received JsonData");
				continue;
			}
			
			List<int> itemSet = new List<int>();
			Dictionary<int, int> itemChangeRecord = new Dictionary<int, int>();

			for(int setIndex = 0; setIndex < items.Count; setIndex ++)
			{
				int itemId = 0;
				int itemCount = 0;
				try 
				{
					itemId = (int)items[setIndex]["item"]["id"];
					itemCount = (int)items[setIndex]["count"];
				} 
				catch 
				{
					MuseLog.LogWarning("[Warn] Unable to parse item id or count of set " + itemName);
					continue;
				}

				// Id 0 is left out of the set but still goes through the count comparison below.
				if(itemId != 0) 
				{
					itemSet.Add(itemId);
				}
				// Server count minus local count becomes a correction: a server count of 3 and a
				// local count of 1 records +2. Dictionary.Add needs each item id to appear once
				// per set.
				int diff =  GetItemCount(itemId);
				if(itemCount != diff) itemChangeRecord.Add(itemId, itemCount - diff);
			}

			// An existing set keeps its first exchangeable flag, name and rewards and is not
			// registered again, so handlers are attached once per set.
			if(!collectibleSets.ContainsKey(id))
			{
				CollectibleItem cItem = new CollectibleItem();
				cItem.id = id;
				cItem.exchangeable = exchangeable;
				// Sorted so that ItemCallback's trigger index is a position in ascending id order.
				itemSet.Sort();
				cItem.itemSet = itemSet;
				cItem.name = itemName;

				Dictionary<int, int> rewardRecord = new Dictionary<int, int>();
				for(int rewardIndex = 0; rewardIndex < rewards.Count; rewardIndex++)
				{
					int itemId = 0;
					int count = 0;
					try 
					{
						itemId = (int)rewards[rewardIndex]["item"]["id"];
						count = (int)rewards[rewardIndex]["count"];
					} 
					catch 
					{
						MuseLog.LogWarning("[Warn] Unable to parse reward id or count of set " + itemName);
						continue;
					}
					// Entries with a zero id or a zero count are dropped.
					if(itemId != 0 && count != 0)
					{
						rewardRecord.Add(itemId, count);
					}
				}
				cItem.rewards = rewardRecord;

				RegisterUpdateHandler(itemSet, new ItemUpdateHandler(cItem.ItemCallback));
				collectibleSets.Add(id, cItem);
			}

			// Corrections run after the set's handler is registered, so gains here reach its
			// ItemCallback. ChangeInventory expects the inventory table from OnGetUserItems to
			// exist.
			foreach(KeyValuePair<int, int> entry in itemChangeRecord)
			{
				ChangeInventory(entry.Key, entry.Value);
			}
		}

		// The collection window opens only when the request asked for it.
		if(NestMenu.Instance.collectionWnd != null && showCollection)
		{
			NestMenu.Instance.collectionWnd.Show = true;
		}

		MuseLog.Log("[Leave] InventorySystem::OnGetCollectibles()");
	}
	public void TurnInCollection(int setId)
	{
		SendRequest ("turnInCollectibleSet", new Hashtable(){{"setId", setId}});
	}

	private void OnTurnInResult (string action, bool success, JsonData data, string error)
	{
		if (!success)
		{
			MuseLog.Log ("OnTrunInResult not success!! : " + error);
			return;
		}

		// The turn-in's inventory change is applied the same way as a use or buy reply.
		JsonData inventoryData = data["realInventoryChange"];
		UpdateInventory(inventoryData, false);
	}
	#endregion


	public bool CheckCanBuy(int itemId)
	{
		// Owned counts must cover both the prerequisites and the store price. With a price of 50
		// of item 1 and 40 owned, the check fails. Nothing is deducted here.
		JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(itemId);
		JsonData prerequisites = itemData["prerequisites"];

		foreach (JsonData prereq in prerequisites) 
		{	
			int ownCount = GetItemCount((int)prereq["item"]["id"]);
			int needCount = (int)prereq["count"];
			if(ownCount < needCount)
			{
				MuseLog.Log("Can't buy : item "+(int)prereq["item"]["id"]+" count "+ownCount+" < "+needCount );
				return false;
			}
		}

		JsonData price = itemData["storePrice"];
		
		foreach (JsonData EachPrice in price) 
		{	
			int ownCount = GetItemCount((int)EachPrice["item"]["id"]);
			int needCount = (int)EachPrice["count"];
			if(ownCount < needCount)
			{
				MuseLog.Log("Can't buy : item "+(int)EachPrice["item"]["id"]+" count "+ownCount+" < "+needCount );
				return false;
			}	
		}
		return true;
	}

	public void SetInventory()
	{
		// Returns early until the item data map is built and the inventory reply has arrived.
		if (! MuseSingleton<QuerySystem>.Instance.IsBuildItemMap || !isGotItem) return;

		creavureList = new List<Creavure>();

		foreach (KeyValuePair<int, int> entry in items) 
		{
			int itemId = entry.Key;
			JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(itemId);
			string category = (string)itemData["category"];
			// Unknown or missing names fall through to Bitey through the default case.
			string itemName = "Bitey";						// initial value
			if(itemData.Contains("name")) itemName = itemData["name"].ToString();
			if(inventory == null) inventory = new Hashtable();
			if(!inventory.ContainsKey(category))
			{
				Hashtable table = new Hashtable();
				inventory[category] = table;
			}
			if(category == "creavures")
			{
				switch(itemName)
				{
					case "Pokey" :
						creavureList.Add(Creavure.Pokey);
						break;
					case "Rolly" :
						creavureList.Add(Creavure.Rolly);
						break;
					case "Zappy" :
						creavureList.Add(Creavure.Zappy);
						break;
					case "Glidey" :
						creavureList.Add(Creavure.Glidey);
						break;
					case "Bitey" :
					default :
						creavureList.Add(Creavure.Bitey);
						break;
				}
			}
			

			(inventory[category] as Hashtable) [itemId] = entry.Value;
		}
		
		string errorString = string.Empty;
		
		// The player is spawned here only when no loading page exists. Index 0 selects the first
		// creature in the list.
		if(NestLoadingPage.Instance == null)
		{
			if( LevelManager.Instance.InstantiatePlayer(creavureList, out errorString) )
			{
				LevelManager.Instance.SetPlayer(0);
			}
			else
			{
				MuseLog.LogError("[Error] " + errorString);
			}	
		}



		NestMenu.Instance.SetBasicAttribute ();
		// The countdown text shows only while energy is below its maximum.
		NestMenu.Instance.energyCountDown.activeText = (energy < maxEnergy);
		
		// The bag lists only the stamina category.
		NestMenu.Instance.inventoryUI.bagControl.MakeList ("stamina", GetItemList ("stamina"));
	
		foreach(AttributeLine al in NestMenu.Instance.attrLines)
		{
			al.Initialize();
		}
		
		AttributeAlter[] aa = NestMenu.Instance.root.gameObject.GetComponentsInChildren<AttributeAlter>();
		
		foreach(AttributeAlter a in aa)
		{
			a.Initialize();
		}
	}

	

	public Hashtable GetItemList(string itemType)
	{
		if (inventory == null || !inventory.ContainsKey (itemType))
			return null;
			
		return inventory[itemType] as Hashtable;
	}

	public int GetItemCount(int itemID)
	{
		// Counts are stored under the item's category, so the category is looked up first. Unknown
		// items and missing entries count as 0.
		JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId (itemID); 
		
		if ( itemData == null ) return 0;
		
		string itemType = (string) itemData["category"];
		 
		if ( inventory == null
			|| !inventory.ContainsKey(itemType)
			|| !(inventory[itemType] as Hashtable).ContainsKey(itemID)) 
		{
			return 0;
		}

		return (int) ((inventory[itemType] as Hashtable) [itemID]);
	}

	public void SetStoreItems(JsonData data)
	{
		// The store is rebuilt from each call's data, so items no longer listed are dropped.
		if(store != null) store.Clear();
		else store = new Hashtable();
		
		for(int indexItem = 0; indexItem < data.Count ; indexItem++)
		{
			ShopItem si = new ShopItem();
			si.itemID = (int)data[indexItem]["id"];
			si.canBuy = (string)data[indexItem]["purchaseFlag"]["canBuy"];
			
			// reasonKey stays unset when the server sends no reason text.
			if(data[indexItem]["purchaseFlag"]["reasonText"] != null)
				si.reasonKey = (string)data[indexItem]["purchaseFlag"]["reasonText"];
			
			JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(si.itemID);
			string category = (string)itemData["category"];			
			
			if(!store.ContainsKey(category))
			{
				store[category] = new Hashtable();
			}
			
			(store[category] as Hashtable) [si.itemID] = si;
		}
		
		NestMenu.Instance.inventoryUI.shopControl.MakeList("stamina", GetStoreItemList("stamina"));
	}
	
	public Hashtable GetStoreItemList(string itemType)
	{
		if (store == null || !store.ContainsKey (itemType))
			return null;

		return store[itemType] as Hashtable;
	}
	/// <summary>
	/// Returns null when the item is unknown or not in the store.
	/// </summary>
	public ShopItem? GetStoreItem(int itemID)
	{
		JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId (itemID); 
		
		if ( itemData == null ) return default(ShopItem?);
		
		string itemType = (string) itemData["category"];
		
		
		if ( store == null
			|| !store.ContainsKey(itemType)
			|| !(store[itemType] as Hashtable).ContainsKey(itemID)) 
		{
			return default(ShopItem?);
		}
		
		return (ShopItem) ((store[itemType] as Hashtable) [itemID]);
	}
	
	private void OnGetUserItems (string action, bool success, JsonData data, string error)
	{
		if (success)
		{
			// A successful reply replaces all local counts.
			inventory = new Hashtable ();
			items = new Dictionary<int, int>();

			for(int indexItem = 0; indexItem < data.Count ; indexItem++) 
			{
				int itemID = (int)data[indexItem]["item"]["id"];
				int amount = (int)data[indexItem]["count"];

				// Add requires each item id to appear only once in the reply.
				items.Add(itemID, amount);

			}

			isGotItem = true;
			SetInventory();

			if(!NestLoadingPage.Instance.hasShownBefore)
			{
				NestLoadingPage.Instance.descriptionText.SetText("Setting up inventory.");
				NestLoadingPage.Instance.Percentage = 30;
			}
		}
		else
		{
			MuseLog.Log ("GetUserItems error : " + error);
		}
	}

	/// <summary>
	/// Coroutine that waits the server-given time until the next point, then every 300 seconds adds
	/// one energy while below the maximum. With energy 4 of 5, the first tick gives 5, and later
	/// ticks only reset the countdown. The loop runs until its coroutine is stopped.
	/// </summary>
	public IEnumerator RestoreStamina()
	{
		MuseLog.Log ("Start restore energy");
		
		NestMenu.Instance.energyCountDown.countDownTime = MuseSingleton<QuerySystem>.Instance.nextEnergyTime;
		
		yield return new WaitForSeconds(MuseSingleton<QuerySystem>.Instance.nextEnergyTime);
		
		while (true)
		{
			MuseLog.Log ("Energy restore");
			if(energy < maxEnergy)
			{
				// Goes through the property setter, so the menu refreshes and energy handlers run.
				energy ++;
			}
			NestMenu.Instance.energyCountDown.countDownTime = staminaRestoreTime;
		
			yield return new WaitForSeconds(staminaRestoreTime);
		}	
	}


	public void UpdateInventory(JsonData updateData, bool showDialog)
	{
		// A null or empty change list is ignored.
		if (updateData == null || updateData.Count <= 0) return;
		string changeName = "Inventory Change : \n";
		bool baselayerValueChanged = false;
		bool itemCountChange = false;
		for(int invenIndex = 0 ; invenIndex < updateData.Count ; invenIndex ++)
		{
			int count = (int)updateData[invenIndex]["count"];
			int itemId = (int)updateData[invenIndex]["item"]["id"];
			JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(itemId);				

			// For basic attributes, the signed count is added to the current value and clamped at
			// 0: energy 3 with count -5 becomes 0. SetBasicAttribute ignores attributes that are
			// not loaded yet.
			if( (string)itemData["category"] == "basic attributes")
			{
				int alter = GetBasicAttribute(itemId) + count;
				if(alter < 0)
				{
					alter = 0;
				}
				SetBasicAttribute(itemId, alter);
				baselayerValueChanged = true;
			}
			else
			{
				ChangeInventory(itemId, count);
				itemCountChange = true;
			}

			changeName += (string)itemData["name"] + "(";
			changeName += (count > 0)? "+" : string.Empty;
			changeName += count + ")\n";
		}

		// Energy is capped after the whole batch. Energy 12 with a maximum of 10 is set back to 10
		// through the property, which also refreshes the menu.
		if(energy > maxEnergy)
			energy = maxEnergy;

		// The menu and the item-count UI are refreshed once per batch, not once per entry.
		if(baselayerValueChanged) 
			NestMenu.Instance.SetBasicAttribute();
		
		if(itemCountChange)
		{
			NestMenu.Instance.inventoryUI.ChangeItemCount();
		}
	}

	public void ChangeInventory(int itemID, int alter)
	{
		// Creates the category and item entries on demand, clamps the result at 0 and reports the
		// difference actually applied. A count of 2 with alter -5 stores 0 and passes -2 to
		// handlers. No handler runs when the count is unchanged, and the inventory table must
		// already exist.
		JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId (itemID);	
		string itemType = (string) itemData["category"];

		if(!inventory.ContainsKey(itemType))
		{
			Hashtable table = new Hashtable();
			inventory[itemType] = table;
		}
		
		if(!(inventory[itemType] as Hashtable).ContainsKey(itemID))
		{
			(inventory[itemType] as Hashtable)[itemID] = 0;
		}
		
		int before = (int)(inventory[itemType] as Hashtable)[itemID];
		int change = before + alter;
		if(change < 0)
		{
			(inventory[itemType] as Hashtable)[itemID] = 0;
		}
		else
		{
			(inventory[itemType] as Hashtable)[itemID] = change;
		}
		change = (int)(inventory[itemType] as Hashtable)[itemID];

		if(eventHandlers.ContainsKey (itemID)&& before != change) eventHandlers[itemID](itemID,change - before);
	}

	public int GetBasicAttribute (int attr)
	{
		// Returns 0 when inventory, the category or the attribute is missing.
		if (inventory != null
			&& inventory.Contains ("basic attributes")
			&& (inventory["basic attributes"] as Hashtable).Contains (attr))
			return (int)(inventory["basic attributes"] as Hashtable)[attr];
		return 0;
	}

	public void SetBasicAttribute (int attr, int value)
	{
		// Only updates attributes already present, so no attribute is ever added here. Handlers
		// receive the new value minus the old one.
		if (inventory == null
			|| !inventory.Contains ("basic attributes")
			|| !(inventory["basic attributes"] as Hashtable).Contains (attr))
			return;
		
		int before = (int)(inventory["basic attributes"] as Hashtable) [attr];
		(inventory["basic attributes"] as Hashtable) [attr] = value;
		
		if(eventHandlers.ContainsKey (attr) && before != value) eventHandlers[attr](attr , value - before);
	}

	#region Event	
	public void RegisterUpdateHandler(List<int> idList, ItemUpdateHandler handler)
	{
		foreach(int id in idList)
		{
			RegisterUpdateHandler(id, handler);
		}
	}
	
	public void RegisterUpdateHandler(int id, ItemUpdateHandler handler) 
	{ 
		// Handlers for the same id are combined into one multicast delegate.
		if (!eventHandlers.ContainsKey (id)) { eventHandlers.Add (id, handler); return; }
		eventHandlers[id] += handler;
	}

	public void UnregisterUpdateHandler(List<int> idList, ItemUpdateHandler handler)
	{
		foreach(int id in idList)
		{
			UnregisterUpdateHandler(id, handler);
		}
	}

	public void UnregisterUpdateHandler(int id, ItemUpdateHandler handler) 
	{ 
		if (!eventHandlers.ContainsKey (id)) return;
		eventHandlers[id] -= handler;
		// Removing the key when the last handler goes keeps ContainsKey meaning that at least one
		// handler exists.
		if (eventHandlers[id] == null) eventHandlers.Remove(id);
	}
	#endregion

	public CollectibleItem GetCollection(int setId)
	{
		if(!collectibleSets.ContainsKey(setId)) return null;
		return collectibleSets[setId];
	}

	public void EnergyUpdate(int itemId, int alter)
	{
		NestMenu.Instance.energyCountDown.activeText = (energy < maxEnergy);
	}
	

}

/// <summary>
/// A collectible set as parsed from the server: its member item ids in sorted order, and a map of
/// reward item id to count.
/// </summary>
public class CollectibleItem
{
	public int id;
	public bool exchangeable;
	public List<int> itemSet;
	public string name;
	public Dictionary<int, int> rewards;
	public CollectibleItem()
	{
		itemSet = new List<int>();
		rewards = new Dictionary<int, int>();
	}

	public void ItemCallback(int alterId, int alter)
	{
		// Runs when a member item's count changes. exchangeable becomes true only if every member
		// count is above 0. triggerIndex is the changed item's position, for example 1 for item 7
		// in [3, 7, 9], and stays 0 if the item is not found. The gain window appears only for
		// positive changes.
		int index = 0;
		int triggerIndex = 0;
		exchangeable = true;
		foreach(int itemId in itemSet)
		{
			int count = MuseSingleton<InventorySystem>.Instance.GetItemCount(itemId);
			if(count <= 0) exchangeable = false;
			if(itemId == alterId) 
			{
				triggerIndex = index;
			}
			index++;
		}
		if(alter > 0) NestMenu.Instance.getCollectibleWnd.ShowWnd(this, triggerIndex, alter);

	}
}
