/*
 * Talks to the server's QueryHandler system. Initialize registers one handler per action, and each
 * Get or Request method sends its request only after initialization. Replies fill local state: the
 * item list becomes an id-to-JSON map used by the lookup helpers, the text table backs
 * AllTextsProxy, and time and energy values land in public fields. Store items and the item map
 * can arrive in either order, and whichever finishes second hands the store data to
 * InventorySystem.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class QuerySystem : SystemBase<QuerySystem>
{
    public float nextEnergyTime = 300f;
    public long ServerSysTime;
    public bool isGetEnergyTime = false;

    private const string ServerSysName = "QueryHandler";
    private const string ServerFuncGetAllItems = "getAllItems";
    private const string ServerFuncGetSysTime = "getSystemTime";
    private const string ServerFuncGetStoreItems = "getStoreItems";
    private const string ServerFuncGetEnergyTime = "getNextEnergyRegrowTime";
    private const string ServerFuncGetAllTexts = "getAllTexts";
    private Dictionary<int, JsonData> allItemLookup = new Dictionary<int, JsonData>();

    public SetUILabelText setTextCallback;

    private bool isBuildItemMap = false;
    private bool isGetStoreItems = false;
    private bool isGetAllText = false;

    private JsonData storeData;
    private JsonData AllTextsJsdata;

    public bool IsBuildItemMap
    {
        get { return isBuildItemMap; }
    }

    public bool IsGetStoreItems
    {
        get { return isGetStoreItems; }
    }

    public bool IsGetAllText
    {
        get { return isGetAllText; }
    }

    public override void Initialize()
    {
        MuseLog.Log("[Enter] QuerySystem::Initialize()");
        // Repeat calls return early, so the handlers are registered only once.
        if (isInitialize)
        {
            MuseLog.Log("[Info] QuerySystem is already Initialized.");
            return;
        }

        // systemName must be set before RegisterCallback, because it is passed to NetworkManager
        // with each action.
        systemName = ServerSysName;

        RegisterCallback(ServerFuncGetAllItems, new MessageHandler(OnGetAllItems));
        RegisterCallback(ServerFuncGetStoreItems, new MessageHandler(OnGetStoreItems));
        RegisterCallback(ServerFuncGetEnergyTime, new MessageHandler(OnGetEnergyTime));
        RegisterCallback(ServerFuncGetSysTime, new MessageHandler(OnGetSysTime));
        RegisterCallback(ServerFuncGetAllTexts, new MessageHandler(OnGetAllTexts));

        isInitialize = true;

        MuseLog.Log("[Leave] QuerySystem::Initialize()");
    }

    public void GetAllTexts()
    {
        MuseLog.Log("[Enter] QuerySystem::GetAllTexts()");
        if (!isInitialize)
        {
            MuseLog.Log("[Leave] QuerySystem::GetAllTexts(), not initialized.");
            return;
        }

        SendRequest(ServerFuncGetAllTexts, null);
        MuseLog.Log("[Leave] QuerySystem::GetAllTexts()");
    }

    public void GetAllItems()
    {
        MuseLog.Log("[Enter] QuerySystem::GetAllItems()");
        if (!isInitialize)
        {
            MuseLog.Log("[Leave] QuerySystem::GetAllItems(), not initialized.");
            return;
        }

        SendRequest(ServerFuncGetAllItems, null);
        MuseLog.Log("[Leave] QuerySystem::GetAllItems()");
    }

	public void GetStoreItems()
	{
        MuseLog.Log("[Enter] QuerySystem::GetStoreItems()");
        if (!isInitialize)
		{
			MuseLog.Log("[Leave] QuerySystem::GetStoreItems(), not initialized.");
			return;
		}

		// Cleared before the request so that BuildItemMap does not forward store data until the
		// new reply arrives.
		isGetStoreItems = false;
		SendRequest(ServerFuncGetStoreItems, null);
        MuseLog.Log("[Leave] QuerySystem::GetStoreItems()");
    }

    public void RequestSystemTime()
	{
		if (!isInitialize)
			return;

		SendRequest(ServerFuncGetSysTime, null);
	}

	public void GetNextEnergyTime()
	{
		if (!isInitialize)
			return;

		isGetEnergyTime = false;
		SendRequest (ServerFuncGetEnergyTime, null);
	}

    private void OnGetAllTexts(string action, bool success, JsonData data, string error)
    {
        if (success)
        {
            AllTextsJsdata = data;
            // setTextCallback must be assigned before the reply comes, and it runs before
            // isGetAllText turns true.
            setTextCallback();
            isGetAllText = true;
        }
        else
        {
            MuseLog.LogError("[Error] Server return error");
            MuseLog.LogError("[Error] Message: " + error);
        }
    }

    /// <summary>
    /// The texts must have arrived first, because AllTextsJsdata stays null until OnGetAllTexts
    /// succeeds. A found key returns true with its string; any other key gives an empty string and
    /// false.
    /// </summary>
    public bool AllTextsProxy(string key, out string l10nString)
    {
        if(AllTextsJsdata.Contains(key))
        {
            l10nString = AllTextsJsdata[key].ToString();
            return true;
        }
        l10nString = string.Empty;
        return false;
    }

    private void OnGetAllItems(string action, bool success, JsonData data, string error)
	{
		if (success)
		{
			BuildItemMap(data);
		}
		else
		{
            MuseLog.LogError("[Error] Server return error");
            MuseLog.LogError("[Error] Message: " + error);
		}
	}

	private void BuildItemMap(JsonData in_data)
    {
        MuseLog.Log("[Enter] QuerySystem::BuildItemMap()");
        // Only entries whose id is a JSON int are stored, and a repeated id makes Dictionary.Add
        // throw, so a second build from the same list fails at the first item.
        if (in_data.Count > 0)
		{
			foreach (JsonData item in in_data)
			{
				if(item["id"].IsInt)
				{
					int itemid = (int)item["id"];
					allItemLookup.Add(itemid, item);
				}
			}
		}
		
		isBuildItemMap = true;
				
		// set inventory here.
		MuseSingleton<InventorySystem>.Instance.SetInventory();
        // Store data is forwarded here only if OnGetStoreItems came first; otherwise that handler
        // forwards it once the map exists.
        if (isGetStoreItems)
        {          
            // set items in the store here.      
			MuseSingleton<InventorySystem>.Instance.SetStoreItems(storeData);
        }
        MuseLog.Log("[Leave] QuerySystem::BuildItemMap()");
    }

    private void OnGetStoreItems(string action, bool success, JsonData data, string error)
    {
        if(!success)
		{
			return;
		}

		storeData = data;	
        isGetStoreItems = true;
        
        if(isBuildItemMap)
		{
			// set items in the store here.
			MuseSingleton<InventorySystem>.Instance.SetStoreItems(data);
		}
    }

    private void OnGetSysTime(string action, bool success, JsonData data, string error)
    {
        if(!success)
		{
			return;
		}

		// A non-numeric reply sets ServerSysTime to 0, because TryParse writes its out field
		// either way.
		long.TryParse(data.ToString(), out ServerSysTime);
    }

    private void OnGetEnergyTime(string action, bool success, JsonData data, string error)
    {
        if(!success)
		{
			return;
		}

		// The reply must be a JSON int or the cast throws; for example, 240 sets nextEnergyTime to
		// 240 before NestMenu starts restoring energy.
		int time = (int)data;
		nextEnergyTime = (float)time;
        
        NestMenu.Instance.StartRestoreEnergy();
    }

	public JsonData GetItemDataFromId(int id)
	{
		// Indexes the map directly, so an unknown id throws KeyNotFoundException, whereas the two
		// lookups below check ContainsKey and report an error string instead.
		return allItemLookup[id];
	}

	public string GetItemAssetNameFromId(int id)
	{
		JsonData data = GetItemDataFromId(id);
		// Returns the asset name, or an empty string when the key is missing or null.
		if(data.Contains("asset") && data["asset"] != null)
		{
			return data["asset"].ToString();
		}

		return string.Empty;
	}

	public bool GetItemNameTextFromTypeId(int id, out string out_str, out string errMsg)
	{
		// data dictionary contains this key.
		if(allItemLookup.ContainsKey(id))
		{
			JsonData data = allItemLookup[id];

			// data dictionary contains this key: nameText.
			if(data.Contains("nameText") && data["nameText"] != null)
			{
				out_str = data["nameText"].ToString();
				errMsg = string.Empty;
				return true;
			}
			else
			{
				out_str = string.Empty;
				errMsg = "Unable to find nameText string of type id: " + id;
				return false;
			}
		}
		else //data dictionary does not contain this key
		{
			errMsg = "Unable to find type id: " + id + " in the allItemLookup";
			out_str = string.Empty;
			return false;
		}
	}

	public bool GetItemTypeFromId(int id, out string out_str, out string errMsg)
	{
		if(allItemLookup.ContainsKey(id))
		{
			JsonData data = allItemLookup[id];

			// data dictionary contains the key.
			if(data.Contains("type"))
			{
				out_str = data["type"].ToString();
				errMsg = string.Empty;
				return true;
			}
			else
			{
				out_str = string.Empty;
				errMsg = "[Error] Unable to find type string of type id: " + id;
				return false;
			}
		}
		else
		{
			errMsg = "[Error] Unable to find type id: " + id + " in the allItemLookup";
			out_str = string.Empty;
			return false;
		}
	}
}
