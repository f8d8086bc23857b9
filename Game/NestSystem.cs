/*
 * Keeps the client-side picture of a nest (planted objects, loots, neighbor care records and
 * plant-zone contents) and exchanges it with the server's "NestObjectHandler" functions. Request
 * methods such as GetNestItems, CareItems, MoveItems, ClearItems and LootItem send a Hashtable
 * through SendRequest, and the matching On* callbacks registered in Initialize parse each reply.
 * The callbacks forward mission data to MissionSystem and inventory changes to InventorySystem,
 * and fill the lists and dictionaries held here. Object creation is a separate step: parsing
 * raises static flags like startToCreateItem, startToCreateLoot and createNewItem, and
 * ParseDataAndCreateItem and CreateLootItems later turn the stored JSON into scene objects.
 * Initialize must run first, because every request method returns without sending while
 * isInitialize is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Each request method returns silently until Initialize has set isInitialize, and each reply comes
/// back through the callback registered under the same server function name.
/// </summary>
public class NestSystem : SystemBase<NestSystem> 
{
    /// <summary>
    /// Holds the "objects" array from the last successful getNest reply. ParseDataAndCreateItem
    /// walks it, so that method needs OnGetNest to have succeeded at least once.
    /// </summary>
    private LitJson.JsonData mJsData;
    /// <summary>
    /// Each entry has the form
    /// "_id:&lt;id&gt;_r:&lt;readyTime&gt;_s:&lt;stage&gt;_w:&lt;witherTime&gt;", for example id
    /// 12, readyTime 300, stage 1, witherTime 50 gives "_id:12_r:300_s:1_w:50". OnGetNest appends
    /// to it, UpdatePlantedObjects replaces it with a rebuilt list, and ClearAllInternalMaps
    /// empties it.
    /// </summary>
    public List<string> PlantsRemainingTime = new List<string>();
    public List<int> WitheredItemIds = new List<int>();
    /// <summary>
    /// Filled in OnGetNest with the ids whose "neighborCareable" flag parses as true. In the shown
    /// code only ClearAllInternalMaps empties it.
    /// </summary>
    public List<int> NeighborCareableItemIds = new List<int>();
    // <Poi, stage>
    public Dictionary<int, int> ItemStages = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by loot id. OnGetNest clears it before parsing "loots", while the other replies merge
    /// "newLoots" into what is already here.
    /// </summary>
    public Dictionary<int, LootsObject> AllLoots = new Dictionary<int, LootsObject>();                                 // Record all loot objects of the player
    /// <summary>
    /// Holds the target ids parsed from "myCares", and is rebuilt on every successful getNest.
    /// </summary>
    public List<int> AllMyCares = new List<int>();                                                                 // Record all new care objects of the player
    // Neighbor Care Data
    public Dictionary<int, string> AllNeighborCaredName = new Dictionary<int, string>();                               // Record the name and ID of all neighbor care objects of the player
    /// <summary>
    /// An entry is keyed by 0 when the neighbor's player id could not be parsed, so targets from
    /// such entries collect under key 0.
    /// </summary>
    public Dictionary<int, List<int>> AllNeighborCaredTarget = new Dictionary<int, List<int>>();                       // Record all the care objects of each neighbor
    /// <summary>
    /// Keys are page indexes starting at 0, and BuildNeighborCarePage rebuilds the whole map from
    /// AllNeighborCaredName.
    /// </summary>
    public Dictionary<int, List<int>> PageOfNeighborCare = new Dictionary<int, List<int>>();                           // Record the playerId of each care page
    /// <summary>
    /// Rebuilt on each getNest from the object id to the "item" id. When an object id appears
    /// twice, the first mapping is kept.
    /// </summary>
    public Dictionary<int, int> AllObjIdTypeIdMap = new Dictionary<int, int>();                                        // Map each object id in this nest to its item type id

    public const int neighborCareActionMax = 5;

    public const string neighborCareTooMuch = "You work too much in this neighbor.";
    public const string neighborCareAgain = "You cannot tend this plant again.";
    public string textChange = string.Empty;

    public bool showChange = false;
    /// <summary>
    /// Set to true once OnGetNest has parsed the objects array.
    /// </summary>
    public bool jsDataRenewed = false;
    /// <summary>
    /// Set by both GetNestItems overloads once a getNest request has gone out.
    /// </summary>
    public bool isGetNestSent = false;
    /// <summary>
    /// Raised by OnGetNest just before mJsData is replaced, so whatever polls it can then call
    /// ParseDataAndCreateItem.
    /// </summary>
    public static bool startToCreateItem = false;
    public bool plantZoneItemMapBuilt = false;

    /// <summary>
    /// Raised by UpdatePlantedObjects together with NestMenu.newItemJsData and
    /// NestMenu.newItemPrefabName when a reply contains an object id the client did not know yet.
    /// </summary>
    public static bool createNewItem = false;
    /// <summary>
    /// Parsed from the "my" field of each getNest reply.
    /// </summary>
    public static bool isMyNest;

    /// <summary>
    /// Raised at the end of every ParseLoots call, even when no entry parsed.
    /// </summary>
    public static bool startToCreateLoot = false;
    /// <summary>
    /// Set by ParseDataAndCreateItem and reset by GetNestItems(neighborId) so that creation runs
    /// again for the other nest.
    /// </summary>
    public static bool nestItemCreated = false;
    /// <summary>
    /// Reset whenever a reply carries new loots and set again by CreateLootItems.
    /// </summary>
    public static bool lootCreated = false;

    private enum CursorMode{ Care, Move, Clear }; // Define the mode

    // Converting to JS-style
	private string idIndex = "_id:", readyTimeIndex = "_r:", stageIndex = "_s:", witherTimeIndex = "_w:";

    #region Record class in cs
    /// <summary>
    /// One loot parsed from a server reply. The created flag stops CreateLootItems from
    /// instantiating the same loot twice; missionId stays 0 when the reply has none.
    /// </summary>
    public class LootsObject
    {
        public int typeId, quantity;
        public string assetName;
        /// <summary>
        /// Stays -1 when the loot has no zone, which makes CreateLootItems use a random position.
        /// </summary>
        public int  lootZoneId;
        public int missionId;
        public bool created { get; set; }
    }
    #endregion

    #region Player Behavior
    /// <summary>
    /// Sends getNest with no payload. Unlike the overload below, it does not reset nestItemCreated
    /// or lootCreated.
    /// </summary>
    public void GetNestItems()
    {
		if (!isInitialize) {
			return;
		}

        SendRequest(ServerFuncGetNest, null);
        isGetNestSent = true;
    }

    /// <summary>
    /// Only a positive neighborId sends a request; zero or a negative id only writes the log line.
    /// Resetting nestItemCreated and lootCreated lets the creation passes run again for the nest
    /// being loaded.
    /// </summary>
    public void GetNestItems(int neighborId)
    {
		if (!isInitialize) {
			return;
		}

        if (neighborId > 0)
        {
            Hashtable sendHashtable = new Hashtable();
            sendHashtable["playerId"] = neighborId;
            SendRequest(ServerFuncGetNest, sendHashtable);
            isGetNestSent = true;
            nestItemCreated = false;
            lootCreated = false;
        }
        MuseLog.Log("[Info] NestSystem::GetNestItems() called, playerId:" + neighborId);
    }

    /// <summary>
    /// A negative itemId sends nothing. The flag picks the server function, so the reply arrives at
    /// OnCareItem for the player's own care and at OnNeighborCareItem for a neighbor's.
    /// </summary>
    public void CareItems(int itemId, bool isNeighborCare)
    {
		if (!isInitialize) {
			return;
		}

        if (itemId >=0)
        {
            Hashtable sendHashtable = new Hashtable();
            sendHashtable["objectId"] = itemId;
            if (!isNeighborCare)
            {
                SendRequest(ServerFuncCare, sendHashtable);
            }
            else
            {
                SendRequest(ServerFuncNeighborCare, sendHashtable);
            }
            
        }
        MuseLog.Log("[Info] NestSystem::CareItems() called");
    }

    /// <summary>
    /// Handles the neighborCare reply. On success it forwards mission lists, merges new loots and
    /// applies "inventoryChange", which it reads without a Contains check. Unlike OnCareItem it
    /// does not touch planted objects.
    /// </summary>
    public void OnNeighborCareItem(string action, bool success, LitJson.JsonData data, string error)
    {
        MuseLog.Log("[Enter] NestSystem::OnNeighborCareItem()");
        if (success)
        {
            // Mission data is passed on only while MissionSystem is initialized; otherwise these
            // parts of the reply are dropped.
            if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

            if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

            if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");

            if (data.Contains("newLoots"))
            {
                // Clearing lootCreated before ParseLoots makes the loot creation pass run again
                // for the newly added entries.
                lootCreated = false;
                ParseLoots(data["newLoots"]);
            }

            textChange = string.Empty;
            LitJson.JsonData changeData = data["inventoryChange"];

            InventorySystem.Instance.UpdateInventory(changeData, true);
        }
        else
        {
            MuseLog.LogError("[Error] Server return error when recieve data \"OnNeighborCareItem\".");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnNeighborCareItem()");
    }

    #region Neighbor Care Accept / Reject

    /// <summary>
    /// Answers a neighbor's care request; a playerId of zero or less sends nothing. The reply is
    /// handled by OnAcceptNeighborCare.
    /// </summary>
    public void AcceptNeighborCare(int playerId, bool accept)
    {
		if (!isInitialize) {
			return;
		}

        if (playerId > 0)
        {
            Hashtable sendHashtable = new Hashtable();
            sendHashtable["playerId"] = playerId;
            sendHashtable["accept"] = accept;
            SendRequest(ServerFuncAcceptNeighborCare, sendHashtable);
        }
        MuseLog.Log("[Info] NestSystem::AcceptNeighborCare() called");
    }
    #endregion

    /// <summary>
    /// This log line is written before the initialization check, so it appears even when nothing is
    /// sent.
    /// </summary>
    public void MoveItems(int itemId, int plantZoneId)
    {
        MuseLog.Log("[Info] Move item: " + itemId + " to plant zone id: " + plantZoneId);

		if (!isInitialize) {
			return;
		}

        if (itemId >= 0)
        {
            Hashtable sendHashtable = new Hashtable();
            sendHashtable["objectId"] = itemId;
            sendHashtable["plantZoneId"] = plantZoneId;
            SendRequest(ServerFuncMove, sendHashtable);
        }
        MuseLog.Log("[Info] NestSystem::MoveItems() called");
    }

    /// <summary>
    /// Also called by OnClearItem, once for each object left in a cleared plant zone.
    /// </summary>
    public void ClearItems(int itemId)
    {
		if (!isInitialize) {
			return;
		}

        Hashtable sendHashtable = null;
        if (itemId >= 0)
        {
            sendHashtable = new Hashtable();
            sendHashtable["objectId"] = itemId;
            SendRequest(ServerFuncClear, sendHashtable);
        }
        MuseLog.Log("[Info] NestSystem::ClearItems() called");
    }

    /// <summary>
    /// A negative lootId sends nothing; the reply goes to OnLootItem.
    /// </summary>
    public void LootItem(int lootId)
    {
		if (!isInitialize) {
			return;
		}

        Hashtable sendHashtable = null;

        if (lootId >= 0)
        {
            sendHashtable = new Hashtable();
            sendHashtable["lootId"] = lootId;
            SendRequest(ServerFuncLoot, sendHashtable);
        }
        MuseLog.Log("[Info] NestSystem::LootItem() called");
    }
    #endregion

    #region Recieved from Server Behavior
    /// <summary>
    /// Handles the care reply: it forwards missions, merges new loots, refreshes planted objects
    /// when the reply lists any, and then applies the inventory change. The "not_enough_energy"
    /// error is treated as an expected case and only raises the warning flag on NestMenu.
    /// </summary>
    private void OnCareItem(string action, bool success, LitJson.JsonData data, string error)
    {
        MuseLog.Log("[Enter] NestSystem::OnCareItem()");
        if (success)
        {
            if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

            if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

            if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");

            if (data.Contains("newLoots"))
            {
                lootCreated = false;
                ParseLoots(data["newLoots"]);
            }

            textChange = string.Empty;
            // Skipped if the reply lacks "plantedObjects".
            if (data.Contains("plantedObjects") && data["plantedObjects"].Count > 0)
            {
                MuseLog.Log("[Info] Renew the information in client.");
                // Merges the updated objects into PlantsRemainingTime and may mark a new object
                // for creation.
                UpdatePlantedObjects(data["plantedObjects"]);
            }
            
          LitJson.JsonData changeData = data["inventoryChange"];

          InventorySystem.Instance.UpdateInventory(changeData, true);
        }
        else if (error == "not_enough_energy")
        {
            MuseLog.Log("[Info] Server return error when recieve data \"OnCareItem\".");
            MuseLog.Log("Error msg: " + error);
            // NestMenu reads this flag to show its warning message.
            NestMenu.Instance.startToShowWarnMsg = true;
        }
        else
        {
            MuseLog.LogError("[Error] Server return error when recieve data \"OnCareItem\".");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnCareItem()");
    }

    #region Neighbor Care Accept / Reject

    /// <summary>
    /// Unlike OnCareItem, this handler checks for "inventoryChange" before reading it and passes
    /// "plantedObjects" on even when the array is empty.
    /// </summary>
    private void OnAcceptNeighborCare(string action, bool success, LitJson.JsonData data, string error)
    {   
        MuseLog.Log("[Enter] NestSystem::OnAcceptNeighborCare()");
        if (success)
        {
            if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

            if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

            if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");

            if (data.Contains("newLoots"))
            {
                lootCreated = false;
                ParseLoots(data["newLoots"]);
            }

            if (data.Contains("inventoryChange"))
            {
                LitJson.JsonData changeData = data["inventoryChange"];

                InventorySystem.Instance.UpdateInventory(changeData, true);
            }
            if (data.Contains("plantedObjects"))
            {
                MuseLog.Log("[Info] Renew the information in client.");
                UpdatePlantedObjects(data["plantedObjects"]);
            }
        }
        else
        {
            MuseLog.LogError("[Error] Server return error when recieve data \"OnAcceptNeighborCare\".");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnAcceptNeighborCare()");
    }
    #endregion

    /// <summary>
    /// For each planted object in the reply, it builds the scene name
    /// "_id:&lt;objectId&gt;_itemId:&lt;itemId&gt;", removes that name from its zone's list in
    /// NestMenu.PlantZoneItemMap and destroys the matching GameObject. For example, id 7, item 101
    /// and zone 3 remove "_id:7_itemId:101" from "_PlantZone:3". If that zone still lists objects
    /// afterwards and the item is not of type "ANIMAL", a clear request is sent for each remaining
    /// object.
    /// </summary>
    private void OnClearItem(string action, bool success, LitJson.JsonData data, string error)
    {
        MuseLog.Log("[Enter] NestSystem::OnClearItem()");
        if (success)
        {
            if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

            if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

            if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");

            if (data.Contains("newLoots"))
            {
                lootCreated = false;
                ParseLoots(data["newLoots"]);
            }
            LitJson.JsonData plantedObjs = data["plantedObjects"];

            // These variables are declared outside the loop, so after it they hold the values of
            // the last parsed entry, and the block after the loop works on that entry's zone and
            // item. When parsing throws, they keep their previous values.
            int plantZoneId = -1, targetId = -1, itemId = -1;
            foreach (LitJson.JsonData target in plantedObjs)
            {
                try
                {
                    int.TryParse(target["id"].ToString(), out targetId);
                    int.TryParse(target["plantZoneId"].ToString(), out plantZoneId);
                    int.TryParse(target["item"]["id"].ToString(), out itemId);
                }
                catch (Exception e)
                {
                    MuseLog.LogError("[Error] Exception when parse the Json Data from server.");
                    MuseLog.LogError("Exception: " + e.Message);
                }

                if (NestMenu.PlantZoneItemMap.ContainsKey("_PlantZone:" + plantZoneId))
                {
                    // Uses the same name form that OnGetNest stores in the plant-zone lists.
                    string destroyObjectName = idIndex + targetId.ToString() + "_itemId:" + itemId.ToString();
                    NestMenu.PlantZoneItemMap["_PlantZone:" + plantZoneId].Remove(destroyObjectName);
                    MuseLog.Log("[Info] Clear the item: " + destroyObjectName + " in _PlantZone:" + plantZoneId);

                    // GameObject.Find matches by name and finds only active objects, so an
                    // inactive object keeps existing.
                    GameObject destroyObject = GameObject.Find(destroyObjectName);
                    if (destroyObject != null)
                    {
                        MuseLog.Log("[Info] Destroy item: " + destroyObjectName);
                        GameObject.Destroy(destroyObject);
                    }
                }
                else
                {
                    MuseLog.LogWarning("[Warn] Unable to find plant zone ID: " + plantZoneId);
                }
            }

            // The zone checked here is the one from the last entry of the reply.
            if(NestMenu.PlantZoneItemMap.ContainsKey("_PlantZone:" + plantZoneId) 
                && NestMenu.PlantZoneItemMap["_PlantZone:" + plantZoneId].Count > 0)
            {
                string itemType = string.Empty, subType = string.Empty;
                // When the lookup fails, the subType out value is what gets logged as the error.
                if (MuseSingleton<QuerySystem>.Instance.GetItemTypeFromId(itemId, out itemType, out subType))
                {
                    // If it is an animal, no need to call ClearItem for every item in the list.
                    if (itemType != "ANIMAL")
                    {
                        MuseLog.Log("[Info] Send the rest item in plant zone id: " + plantZoneId.ToString() + " to clear them.");
                        foreach (string objName in NestMenu.PlantZoneItemMap["_PlantZone:" + plantZoneId])
                        {
                            // ItemNameParser turns the stored name back into parts, and its "_id:"
                            // entry is the object id. Each remaining object gets its own clear
                            // request.
                            ClearItems(NestMenu.Instance.ItemNameParser(objName)["_id:"]);
                        }
                    }
                }
                else
                {
                    MuseLog.LogError(subType);
                }
            }
        }
        else
        {
            MuseLog.LogError("[Error] Server return error");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnClearItem()");
    }

    /// <summary>
    /// On success it forwards missions, merges new loots and applies "inventoryChange", which it
    /// reads without a Contains check.
    /// </summary>
    private void OnLootItem(string action, bool success, LitJson.JsonData data, string error)
    {
        MuseLog.Log("[Enter] NestSystem::OnLootItem()");
        if (success)
        {
            if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

            if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

            if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");
            
            if (data.Contains("newLoots"))
            {
                lootCreated = false;
                ParseLoots(data["newLoots"]);
            }

            LitJson.JsonData changeData = data["inventoryChange"];

            InventorySystem.Instance.UpdateInventory(changeData, true);
        }
        else
        {
            MuseLog.LogError("[Error] Server return error");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnLootItem()");
    }

    /// <summary>
    /// A successful move reply updates only missions and loots; nothing here changes the object's
    /// zone on the client.
    /// </summary>
    private void OnMoveItem(string action, bool success, LitJson.JsonData data, string error)
    {
        MuseLog.Log("[Enter] NestSystem::OnMoveItem()");
        if (success)
        {
            if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

            if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

            if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
                MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");
            
            if (data.Contains("newLoots"))
            {
                lootCreated = false;
                ParseLoots(data["newLoots"]);
            }
        }
        else
        {
            MuseLog.LogError("[Error] Server return error");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnMoveItem()");
    }

    /// <summary>
    /// Rebuilds the nest state in a fixed order: the "my" flag, missions, neighbor care maps and
    /// pages, empty plant-zone lists, the objects array with its strings and zone lists, loots, and
    /// the player's own cares. It ends by showing the neighbor care message when there are entries.
    /// The objects themselves are not created here; only startToCreateItem is raised.
    /// </summary>
    private void OnGetNest(string action, bool success, LitJson.JsonData data, string error)
    {
        MuseLog.Log("[Enter] NestSystem::OnGetNest()");
        if (success)
        {
            // When "my" is missing, the check short-circuits and isMyNest keeps its old value.
            // When "my" is present but does not parse, bool.TryParse leaves it false.
            if (!data.Contains("my") || !bool.TryParse(data["my"].ToString(), out isMyNest))
            {
                MuseLog.LogError("[Error] Unable to parse \"my\" when getNest");
            }

			if (data.Contains("newMissions") && MissionSystem.Instance.IsInitialized)
				MissionSystem.Instance.MissionJsDataHandler(data["newMissions"], "newMissions");

			if (data.Contains("completedMissions") && MissionSystem.Instance.IsInitialized)
				MissionSystem.Instance.MissionJsDataHandler(data["completedMissions"], "completedMissions");

			if (data.Contains("progressMissions") && MissionSystem.Instance.IsInitialized)
				MissionSystem.Instance.MissionJsDataHandler(data["progressMissions"], "progressMissions");

            #region Parser for Neighbor Care
            // Both maps are cleared on every successful reply, even when "neighborCares" is
            // absent.
            AllNeighborCaredName.Clear();
            AllNeighborCaredTarget.Clear();
            if (data.Contains("neighborCares"))
            {
                foreach (LitJson.JsonData target in data["neighborCares"])
                {
                    int neighborId = 0;
                    // A neighbor's name is stored only once, however many targets that neighbor
                    // cared for.
                    if (target.Contains("player") && int.TryParse(target["player"]["id"].ToString(), out neighborId))
                    {
                        if (!AllNeighborCaredName.ContainsKey(neighborId))
                        {
                            AllNeighborCaredName.Add(neighborId, target["player"]["name"].ToString());
                        }
                    }

                    // Targets collect per neighbor: two entries from neighbor 5 with targets 11
                    // and 12 give {5: [11, 12]}. An entry whose target id does not parse still
                    // creates an empty list for a neighbor seen for the first time.
                    if (target.Contains("target"))
                    {
                        if (AllNeighborCaredTarget.ContainsKey(neighborId))
                        {
                            List<int> existingList = AllNeighborCaredTarget[neighborId];
                            int poi = -1;
                            if (int.TryParse(target["target"]["id"].ToString(), out poi))
                            {
                                existingList.Add(poi);
                            }
                        }
                        else
                        {
                            List<int> newList = new List<int>();
                            int poi = -1;
                            if (int.TryParse(target["target"]["id"].ToString(), out poi))
                            {
                                newList.Add(poi);
                            }
                            AllNeighborCaredTarget.Add(neighborId, newList);
                        }
                    }
                }
                MuseLog.Log("[Info] Preparing the playerId of each page in the NeighborCare Menu");
                // Pages are rebuilt only when the reply has "neighborCares"; without it,
                // PageOfNeighborCare keeps its previous pages.
                BuildNeighborCarePage();
            }
            #endregion

            // Each plant zone gets an empty list keyed by its GameObject name. Objects are looked
            // up as "_PlantZone:<id>", so they land in a zone only when its name has that form.
            NestMenu.PlantZoneItemMap.Clear();
            foreach (PlantZone pz in NestMenu.AllPlantZones)
            {
                List<string> emptyItemList = new List<string>();
                NestMenu.PlantZoneItemMap.Add(pz.name, emptyItemList);
            }

            // Normal processing
            startToCreateItem = true;
            // Kept for ParseDataAndCreateItem, which creates the objects later.
            mJsData = data["objects"];

            AllObjIdTypeIdMap.Clear();
            foreach (LitJson.JsonData target in mJsData)
            {
                // The conditions below are joined with &&, so parsing stops at the first field
                // that fails and the whole entry is skipped. The fields after that one keep these
                // defaults.
                int readyTime = -2;
                int id = -1;
                int stage = 0;
                int wt = 1000;
				int plantZoneId = -1;
				int itemId = -1;

                if (int.TryParse(target["readyTime"].ToString(), out readyTime)
					&& int.TryParse(target["id"].ToString(), out id)
					&& int.TryParse(target["stage"].ToString(), out stage)
					&& int.TryParse(target["witherTime"].ToString(), out wt)
					&& int.TryParse(target["plantZoneId"].ToString(), out plantZoneId)
					&& int.TryParse(target["item"]["id"].ToString(), out itemId))
				{
                    // For example, id 12, readyTime 300, stage 1 and witherTime 50 give
                    // "_id:12_r:300_s:1_w:50"; UpdatePlantedObjects later reads the id back out of
                    // this exact layout.
                    string convertToJs = idIndex + id.ToString() + readyTimeIndex + readyTime.ToString() + stageIndex + stage.ToString() + witherTimeIndex + wt.ToString();

                    if (!AllObjIdTypeIdMap.ContainsKey(id))
                    {
                        AllObjIdTypeIdMap.Add(id, itemId);
                    }
                    PlantsRemainingTime.Add(convertToJs);
                    MuseLog.Log("[Info] Add \"" + convertToJs + "\" to internal List.");
                    if (NestMenu.PlantZoneItemMap.ContainsKey("_PlantZone:" + plantZoneId))
                    {
                        // Stores "_id:<objectId>_itemId:<itemId>", the same name that OnClearItem
                        // and UpdatePlantedObjects use to find the scene object.
                        NestMenu.PlantZoneItemMap["_PlantZone:" + plantZoneId].Add(idIndex + id + "_itemId:" + itemId); // Check that the object is in the place where it should be
                    }
                    else
                    {
					    MuseLog.LogWarning("[Warn] Unable to find the plant zone id: " + plantZoneId);
                    }
                    MuseLog.Log("[Info] Nest item: " + idIndex + id + "_itemId:" + itemId + " is in PlantZone: " + plantZoneId);
				}
				else
				{
					MuseLog.LogWarning("[Warn] Unable to parse \"readyTime\", \"id\", \"stage\", or \"witherTime\", please check the JsonData");
				}

                // "neighborCareable" is parsed separately from the fields above, so it is handled
                // even for entries that failed that parse.
                bool neighorCareable = false;
                if (bool.TryParse(target["neighborCareable"].ToString(), out neighorCareable))
                {
                    if (neighorCareable)
                    {
                        NeighborCareableItemIds.Add(id);
                        MuseLog.Log("[Info] ID: " + id + " is careable.");
                    }
                }
                else
                {
                    MuseLog.LogWarning("[Warn] Unable to parse \"neighborCareable\", please check the JsonData");
                }
            }
            // Both flags are set after the loop, whether or not any entry parsed.
            jsDataRenewed = true;

            plantZoneItemMapBuilt = true;

            #region Record all loots in hashtable
            // Existing loots are dropped only when the reply has a "loots" field; without one,
            // AllLoots keeps its contents.
            if (data.Contains("loots"))
            {
                AllLoots.Clear();
                ParseLoots(data["loots"]);
            }
            #endregion

		#region Record all new care orders in list 
		// Rebuilt on every successful reply, so an absent "myCares" leaves it empty.
		AllMyCares.Clear();
		if (data.Contains("myCares")) {
				LitJson.JsonData careJsData = data ["myCares"];

				foreach (LitJson.JsonData careObj in careJsData) {
					// A malformed entry is logged and skipped while the loop goes on with the
					// rest.
					try {
                            int id = 0;
                            if (int.TryParse(careObj ["target"] ["id"].ToString(), out id)) {
                                AllMyCares.Add (id);
						} 
						else {
							MuseLog.LogError ("[Error] Unable to parse the data in \"target\" \"id\"");
						}
					} 
					catch (Exception exception) {
						MuseLog.LogError ("[Error] Unable to parse the data in \"target\" \"id\"");
						MuseLog.LogError ("Exception: " + exception.Message);
					}
				}
			}
		#endregion
            
            // A reply without "neighborCares" does not show the neighbour care message.
            if (data.Contains("neighborCares") && data["neighborCares"].Count > 0)
            {
                // The message is shown only when at least one neighbor care entry arrived.
                NeighborCareMsg.Instance.IsShow = true;
            }
            
            MuseLog.Log("[Info] Receive data from server successfully");
        }
        else
        {
            MuseLog.LogError("[Error] Connection failed from server");
            MuseLog.LogError("Error msg: " + error);
        }

        MuseLog.Log("[Leave] NestSystem::OnGetNest()");
    }
    #endregion

    #region Object Creation
    /// <summary>
    /// Walks the objects stored by OnGetNest and instantiates each one that has a non-negative
    /// stage and an asset name. The asset comes from the item data that QuerySystem returns for the
    /// item id. The creation method is looked up in NestMenu.ElementCreationMethodMap by asset
    /// name, with "CommonCreation" as the default, and PrefabInstantiater receives the asset name
    /// together with the object's own JSON.
    /// </summary>
    public void ParseDataAndCreateItem()
    {
        MuseLog.Log("[Enter] NestSystem::ParseDataAndCreateItem()");

        for (int i = 0; i < mJsData.Count; i++)
        {
            LitJson.JsonData temp = mJsData[i];
            LitJson.JsonData item = temp["item"];
            int typeId = -1;
            string assetName = string.Empty;
            bool itemIsWithered = false;
            bool needCreation = true;

            if (item["id"] != null)
            {
                // needCreation changes only when the stage parses, so an entry without a readable
                // stage is still created.
                int tStage = -2;
                if (int.TryParse(temp["stage"].ToString(), out tStage))
                {
                    // Items in a negative stage are not created
                    needCreation = tStage < 0 ? false : true;
                }

                int tempWitherTime = 1000;
                if (int.TryParse(temp["witherTime"].ToString(), out tempWitherTime))
                {
                    // A wither time of exactly 0 marks the object as withered; here that only
                    // affects the log.
                    itemIsWithered = tempWitherTime == 0 ? true : false;
                }

                if (int.TryParse(item["id"].ToString(), out typeId))
                {
                    MuseLog.Log("[Info] The id of this item is: " + typeId.ToString());

                    LitJson.JsonData itemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(typeId);

                    if (itemData["asset"] == null)
                    {
                        MuseLog.Log("[Info] The asset name of id " + typeId.ToString() + " is null");
                    }
                    else
                    {
                        assetName = itemData["asset"].ToString();
                        MuseLog.Log("[Info] The asset name of this id is: " + assetName);
                    }
                }
                else
                {
                    MuseLog.Log("[Error] Unable to parse this id: " + item["id"].ToString());
                }
            }

            if (needCreation)
            {
                // Without an asset name there is nothing to instantiate, so the entry is logged
                // and skipped.
                if (assetName != null && assetName != string.Empty)
                {
                    string creationMethodName = string.Empty;
                    // TryGetValue leaves the name null when the asset has no entry, which is why
                    // the check below tests for both null and empty.
                    NestMenu.ElementCreationMethodMap.TryGetValue(assetName, out creationMethodName);
                    if (creationMethodName == string.Empty || creationMethodName == null)
                    {
                        creationMethodName = "CommonCreation";
                    }

                    PrefabInstantiater creater = new PrefabInstantiater();
                    if (itemIsWithered)
                    {
                        MuseLog.Log("[Info] This plant ID: " + temp["id"].ToString() + " is withered.");
                    }
                    MuseLog.Log("[Info] Try to call method:" + creationMethodName);
                    // The raw JSON entry is passed on so that the chosen creation method can read
                    // whatever fields it needs.
                    creater.InstantiateItem(creationMethodName, new object[] { assetName, mJsData[i] });
                }
                else
                {
                    MuseLog.Log("[Error] The asset name is null");
                }
            }
        }
        // Set even when some entries were skipped, which tells callers that this pass has
        // finished.
        nestItemCreated = true;

        MuseLog.Log("[Leave] NestSystem::ParseDataAndCreateItem()");
    }
    #endregion

    #region Build Loot List Function
    /// <summary>
    /// Each entry needs a parsable "id", "item"."id" and "quantity". "lootZoneId" and "missionId"
    /// are optional, and the asset name comes from QuerySystem with "NestLoot01" as the fallback.
    /// Entries go into AllLoots with Dictionary.Add, so a loot id that is already present throws,
    /// and the catch below logs it as a parse warning.
    /// </summary>
    public void ParseLoots(LitJson.JsonData in_data)
    {
        /*Make loots hashtable*/
        foreach (LitJson.JsonData target in in_data)
        {
            int lootId = -1, targetId = -1, currentQuantity = 0;
            int lzId = -1;
            int missionTriggerId = -1;      // Mission id stored in the LootsObject
            string GivenName = "NestLoot01";

            try
            {
                if (int.TryParse(target["id"].ToString(), out lootId) && int.TryParse(target["item"]["id"].ToString(), out targetId) && int.TryParse(target["quantity"].ToString(), out currentQuantity))
                {
                    LootsObject lootObj = new LootsObject();
                    if (target["lootZoneId"] != null)
                    {
                        int.TryParse(target["lootZoneId"].ToString(), out lzId);
                    }

                    // The missionId field is set only when the reply has a value that parses;
                    // otherwise it stays at the class default.
                    if (target.Contains("missionId") && target["missionId"] != null && int.TryParse(target["missionId"].ToString(), out missionTriggerId))
                    {
                        lootObj.missionId = missionTriggerId;
                    }

                    lootObj.lootZoneId = lzId;
                    lootObj.typeId = targetId;
                    lootObj.quantity = currentQuantity;

                    GivenName = MuseSingleton<QuerySystem>.Instance.GetItemAssetNameFromId(targetId);
                    // An empty or missing asset name falls back to the generic "NestLoot01" asset.
                    if (GivenName == string.Empty || GivenName == null || GivenName == string.Empty){
                        lootObj.assetName = "NestLoot01";
                    }
                    else{
                        lootObj.assetName = GivenName;
                    }
                    lootObj.created = false;
                    AllLoots.Add(lootId, lootObj);
                }
                else
                {
                    MuseLog.LogWarning("[Warn] Unable to parse \"id\", \"item id\", or \"quantity\", please check the JsonData");
                }
            }
            catch (Exception e)
            {
                MuseLog.LogWarning("[Warn] Unable to parse \"id\", \"item id\", or \"quantity\", please check the JsonData");
                MuseLog.LogWarning("Exception: " + e.Message);
            }
        }
        startToCreateLoot = true;
    }

    /// <summary>
    /// Instantiates every loot in AllLoots that is not yet marked as created. Loots without a zone,
    /// or whose zone NestMenu.Instance.LootZoneMap does not know, are placed at a generated
    /// position; the others use the zone's transform position. Each one is created through the
    /// method mapped to its asset, or "LootItemCreation" by default, with the parameters asset
    /// name, position, loot id, quantity and type id.
    /// </summary>
    public void CreateLootItems()
    {
        MuseLog.Log("[Enter] NestSystem::CreateLootItems()");
        int count = AllLoots.Count;
        List<Vector3> posList = new List<Vector3>();

        posList.Clear();
        for (int i = 0; i < count; i++)
        {
            // One position is generated per loot, created or not, so posList always has as many
            // entries as AllLoots. limitRange 4 is compared with a squared distance, so it means 2
            // units.
            GeneratePositions(posList, 4, 1.44f, 3.44f); // Generate the position, limit range
        }
        int Index = 0;

        foreach (int loot in AllLoots.Keys)
        {
            MuseLog.Log("[Info] Try to create loot ID: " + loot);
            if (!AllLoots[loot].created)
            {
                string creationMethodName = string.Empty;
                NestMenu.ElementCreationMethodMap.TryGetValue(AllLoots[loot].assetName, out creationMethodName);
                if (creationMethodName == string.Empty || creationMethodName == string.Empty || creationMethodName == null)
                {
                    creationMethodName = "LootItemCreation";
                }
                object[] param = null;

                if (AllLoots[loot].lootZoneId <= -1)
                {
                    param = new object[] { AllLoots[loot].assetName, posList[Index], loot, AllLoots[loot].quantity, AllLoots[loot].typeId };
                }
                else
                {
                    LootZone lootArea;
                    NestMenu.Instance.LootZoneMap.TryGetValue(AllLoots[loot].lootZoneId, out lootArea);
                    // Fall back to a generated position when the loot zone is not found
                    if (lootArea == null)
                    {
                        param = new object[] { AllLoots[loot].assetName, posList[Index], loot, AllLoots[loot].quantity, AllLoots[loot].typeId };
                    }
                    else
                    {
                        param = new object[] { AllLoots[loot].assetName, lootArea.transform.position, loot, AllLoots[loot].quantity, AllLoots[loot].typeId };
                    }
                }
                
                PrefabInstantiater creater = new PrefabInstantiater();
                creater.InstantiateItem(creationMethodName, param);

                AllLoots[loot].created = true;
            }
            else
            {
                MuseLog.Log("[Info] Loot: " + loot + " has been created before");
            }
            // Index advances for skipped loots too, which keeps posList[Index] paired with the
            // same loot in enumeration order.
            Index++;
        }
        lootCreated = true;
        MuseLog.Log("[Leave] NestSystem::CreateLootItems()");
    }

    // Input a list of position, with limit range and start position
    private void GeneratePositions(List<Vector3> in_posList, float limitRange, float playerRange1, float playerRange2)
    {
        // Each call adds exactly one position with x 0, y in [4.5, 6] and z in [-35, 28]. A
        // candidate whose z falls between playerRange1 and playerRange2, or that lies closer than
        // the square root of limitRange to an existing position, is replaced once by a fresh draw
        // that is added without being checked. For example, z = 2.0 with the range 1.44 to 3.44
        // triggers the redraw.
        Vector3 testPosition = new Vector3(0, UnityEngine.Random.Range(4.5f, 6f), UnityEngine.Random.Range(-35f, 28f));
        if (testPosition.z > playerRange1 && testPosition.z < playerRange2)
        {
            testPosition = new Vector3(0, UnityEngine.Random.Range(4.5f, 6f), UnityEngine.Random.Range(-35f, 28f));
            in_posList.Add(testPosition); // Never gonna matter to put a not suitable position in this situation
            return;
        }
        foreach (Vector3 pos in in_posList)
        {
            // sqrMagnitude avoids a square root; with limitRange 4 a candidate is rejected when it
            // is closer than 2 units.
            if ((testPosition - pos).sqrMagnitude < limitRange)
            {
                testPosition = new Vector3(0, UnityEngine.Random.Range(4.5f, 6f), UnityEngine.Random.Range(-35f, 28f));
                in_posList.Add(testPosition); // Genearet a position that is not suitable, treat it as a good position
                return;
            }
        }
        in_posList.Add(testPosition);
    }
    #endregion

    #region Neighbor Care Page Builder
    /// <summary>
    /// Splits the neighbor ids, in dictionary enumeration order, into pages of
    /// NeighborCareMsg.Instance.numOfEachPage ids each. With 3 per page and 7 neighbors, pages 0
    /// and 1 hold three ids, and after the loop count is 7, so the last id becomes page 7 / 3 = 2.
    /// With 6 neighbors, the last full page empties newPage and no extra page is added.
    /// </summary>
    public void BuildNeighborCarePage()
    {
        PageOfNeighborCare.Clear();
        int count = 0;
        List<int> newPage = new List<int>();
        foreach (int neighborId in AllNeighborCaredName.Keys)
        {
            if (count % NeighborCareMsg.Instance.numOfEachPage == 0)
            {
                // A new list is started at the first id of each page.
                newPage = new List<int>();
                newPage.Clear();
            }

            if (newPage != null)
            {
                newPage.Add(neighborId);
                MuseLog.Log("[Info] Add " + neighborId + " to neighbor care list");
            }

            if (count % NeighborCareMsg.Instance.numOfEachPage == NeighborCareMsg.Instance.numOfEachPage - 1)
            {
                int page = count / NeighborCareMsg.Instance.numOfEachPage;
                // A copy is stored because newPage is cleared right after, which would otherwise
                // empty the stored page.
                List<int> addingPage = new List<int>(newPage);
                PageOfNeighborCare.Add(page, addingPage);
                newPage.Clear();
                MuseLog.Log("[Info] Neighbor page " + page + " created");
            }

            count++;
        }

        if (newPage.Count > 0)
        {
            int page = count / NeighborCareMsg.Instance.numOfEachPage;
            PageOfNeighborCare.Add(page, newPage);
            MuseLog.Log("[Info] Neighbor page " + page + " created");
        }
    }
    #endregion

    #region General Helper Function
    /// <summary>
    /// For each updated object with parsable id, readyTime, stage, witherTime and plantZoneId, it
    /// rebuilds PlantsRemainingTime. The entry with the same id is replaced with the new values, or
    /// dropped when the stage is -1 or -2; all other entries are kept. An id that matches no entry
    /// is appended, and its JSON and prefab name are handed to NestMenu with createNewItem raised,
    /// so that the object is created outside this callback.
    /// </summary>
    private void UpdatePlantedObjects(LitJson.JsonData in_data)
    {
        foreach(LitJson.JsonData plants in in_data )
        {
            bool isNewItem = true; 
		   int plantId = -1, readyTime = 1000, stageNo = 1000, witherTime = 0, plantZoneId = -1;
		   List<string> newList = new List<string>();
		   if (int.TryParse(plants["id"].ToString(), out plantId) 
				&& int.TryParse(plants["readyTime"].ToString(), out readyTime) 
				&& int.TryParse(plants["stage"].ToString(), out stageNo) 
				&& int.TryParse(plants["witherTime"].ToString(), out witherTime) 
				&& int.TryParse(plants["plantZoneId"].ToString(), out plantZoneId))
			{
					foreach(string itemString in MuseSingleton<NestSystem>.Instance.PlantsRemainingTime)
					{
						// Cuts out the text between "_id:" and "_r:". For "_id:12_r:300_s:1_w:50",
						// the start is 0 + 4 = 4, the length is 6 - 0 - 4 = 2, and the result is
						// "12".
						string temp = itemString.Substring(itemString.IndexOf(idIndex)+idIndex.Length, itemString.IndexOf(readyTimeIndex) - itemString.IndexOf(idIndex) - idIndex.Length);
						if (plantId.ToString() == temp)
						{
							// When the stage is -1 or -2, the object leaves the list: its zone's
							// whole item list is cleared and its scene object is destroyed.
							if (stageNo == -1 || stageNo == -2)
							{
								MuseLog.Log(string.Format("[Info] ID: {0} is in stage: {1}, no need to renew its info", plantId, stageNo));
								if(NestMenu.PlantZoneItemMap.ContainsKey("_PlantZone:" + plantZoneId))
								{
									NestMenu.PlantZoneItemMap["_PlantZone:" + plantZoneId].Clear();
									MuseLog.Log(string.Format("[Info] Clear the info ID: {0} from plant zone: {1}", plantId, plantZoneId));
								}
								
								// This part  is for completing off stage of a item. 
								if (plants.Contains("item")) 
								{
									// Rebuilds the "_id:<objectId>_itemId:<itemId>" name used when
									// the object was recorded, so that GameObject.Find can locate
									// it.
									string objName = "_id:" + temp.ToString() + "_itemId:" + plants["item"]["id"].ToString();
									GameObject offStage = GameObject.Find(objName);
									if (offStage != null)
									{
										GameObject.Destroy(offStage);
										MuseLog.Log(string.Format("[Info] Object: {0} destroyed", objName));
									}
								}
								
							}
							else
							{
								// The matched entry is replaced with a string built from the new
								// values.
								newList.Add(idIndex + plantId.ToString() + readyTimeIndex + readyTime.ToString() + stageIndex + stageNo.ToString() + witherTimeIndex + witherTime.ToString());
								MuseLog.Log(string.Format("[Info] Renew ID: {0}, ReadyTime: {1}, Stage: {2}, WitherTime: {3}", plantId, readyTime, stageNo, witherTime));
							}
                            // Any match, whether updated or dropped, means the object is already
                            // known.
                            isNewItem = false;
						}
						else
						{
							// Entries for other objects are copied over unchanged.
							newList.Add(itemString);
						}
					}
					if(isNewItem)
					{
						newList.Add(idIndex + plantId.ToString() + readyTimeIndex + readyTime.ToString() + stageIndex + stageNo.ToString() + witherTimeIndex + witherTime.ToString());
                        int itemIdInt = 0;
						string newTypeId = plants["item"]["id"].ToString();
						MuseLog.Log(string.Format("New added item, ID: {0}, ReadyTime: {1}, Stage: {2}, WitherTime: {3}, Type ID: {4}", plantId, readyTime, stageNo, witherTime, newTypeId));
                        int.TryParse(newTypeId, out itemIdInt);
						// Add new item, since the Server can't be called in Update, need to live with that in a fancier way
						NestMenu.newItemJsData = plants;
                        // The prefab name is the "asset" field of the item data that QuerySystem
                        // returns for the item type id.
                        NestMenu.newItemPrefabName = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(itemIdInt)["asset"].ToString();
                        createNewItem = true;
					}
					// The list is replaced after each object, so the next object in the reply is
					// matched against the updated list.
					MuseSingleton<NestSystem>.Instance.PlantsRemainingTime = newList;
				
			}
		}
    }

	/// <summary>
	/// Empties these five collections only; the neighbor care maps, AllMyCares, AllObjIdTypeIdMap
	/// and the flags keep their contents.
	/// </summary>
	public void ClearAllInternalMaps() {
		AllLoots.Clear();
		NeighborCareableItemIds.Clear();
		ItemStages.Clear();
		PlantsRemainingTime.Clear();
		WitheredItemIds.Clear();
	}

	#endregion

    #region Server message function name
    /// <summary>
    /// Assigned to systemName in Initialize. Each function constant below serves both as the name
    /// of the request sent and as the key of its reply callback.
    /// </summary>
    private const string ServerSysName = "NestObjectHandler";
    private const string ServerFuncGetNest = "getNest";
    private const string ServerFuncCare = "care";
    private const string ServerFuncMove = "move";
    private const string ServerFuncClear = "clear";
    private const string ServerFuncLoot = "loot";
    private const string ServerFuncNeighborCare = "neighborCare";
    private const string ServerFuncAcceptNeighborCare = "acceptNeighborCare";
    #endregion

    public static bool ableToSendMessage = false;

    #region Overrite Function
    /// <summary>
    /// Calling it more than once returns early. It registers the seven reply callbacks and sets
    /// isInitialize last, so the request methods stay inactive until registration is complete.
    /// </summary>
    public override void Initialize()
    {
        MuseLog.Log("[Enter] NestSystem::Initialize()");
        if (isInitialize)
        {
            MuseLog.Log("[Info] NestSystem is Initialized.");
            return;
        }
        systemName = ServerSysName;

        #region Regist callback 
        //receive from getNest
        RegisterCallback(ServerFuncGetNest, OnGetNest);
        MuseLog.Log("[Info] Regist callback OnGetNest.");
        //receive from care
        RegisterCallback(ServerFuncCare, OnCareItem);
        MuseLog.Log("[Info] Regist callback OnCareItem.");
        // receive from neighborCare
        RegisterCallback(ServerFuncNeighborCare, OnNeighborCareItem);
        MuseLog.Log("[Info] Regist callback OnNeighborCareItem.");
        // receive from acceptNeighborCare
        RegisterCallback(ServerFuncAcceptNeighborCare, OnAcceptNeighborCare);
        MuseLog.Log("[Info] Regist \"neighborCare\" on callback OnCareItem.");
        //receive from cleare
        RegisterCallback(ServerFuncClear, OnClearItem);
        MuseLog.Log("[Info] Regist callback OnClearItem.");
        //receive from loot
        RegisterCallback(ServerFuncLoot, OnLootItem);
        MuseLog.Log("[Info] Regist callback OnLootItem.");
        //receive from move
        RegisterCallback(ServerFuncMove, OnMoveItem);
        MuseLog.Log("[Info] Regist callback OnMoveItem.");
        #endregion

        isInitialize = true;
        MuseLog.Log("[Leave] NestSystem::Initialize()");
    }
    #endregion
}
