/*
 * Creates game objects from asset bundles when asked by method name. PrefabInstantiater finds a
 * public method of PrefabInstantiaterImp by reflection and invokes it with an object array,
 * returning null when the method is missing or the call throws. The Imp methods choose a bundle
 * root, build an object name that carries ids, and go through one of two CreatePrefab overloads.
 * These either instantiate straight from a loaded bundle or ask MuseBundleStore to load first,
 * with BundleItemLoadCallBack instantiating the result. Both paths write to the shared gameObj
 * field, so a caller gets an object only if the callback has run by the time CreatePrefab returns.
 */
using System;
using System.Reflection;
using UnityEngine;
using LitJson;

// The purpose of this class is preventing code obfuscation,
// the compiler will obfuscate the name of the functions if the parameter of which function is not been used.
// This mechanism makes us cannot call the function with its original name, so we use Reflection to get Method
// with method name we specified through other (nouseless) function.
public class PrefabInstantiater
{
    private PrefabInstantiaterImp mInstance;
    public PrefabInstantiater()
    {
        mInstance = new PrefabInstantiaterImp();
    }

    public object InstantiateItem(string methodName, object[] in_data)
    {
        Type type = mInstance.GetType();
        MethodInfo mInfo = null;
        try
        {
            // GetMethod with only a name finds public methods and throws AmbiguousMatchException
            // when overloads share that name, which is caught below and leaves mInfo null.
            mInfo = type.GetMethod(methodName);
        }
        catch (Exception e)
        {
            MuseLog.LogError("[Error] Unable to find the method: " + methodName);
            MuseLog.Log("Exception: " + e.Message);
        }
        
        if (mInfo != null)
        {
            try
            {
                // in_data must match the method's parameters in count and type, or Invoke throws,
                // and optional parameters such as customName still need a slot.
                object ret = mInfo.Invoke(mInstance, in_data);
                return ret;
            }
            catch(Exception e)
            {
                MuseLog.LogError("[Error] Unable to invoke the method: " + methodName);
                MuseLog.Log("Exception: " + e.Message);
            }            
        }                
        return null;
    }
}

public class PrefabInstantiaterImp
{
    /// <summary>
    /// Names the bundle MuseBundleStore loads from, and each creation method resets it before
    /// CreatePrefab because the field persists between calls.
    /// </summary>
    public string bundleRoot = "Nest";
    private GameObject gameObj;
    private bool plantZonePosMode;

    // Nest items, usually are movable ► want to record their position ► create by its object ID
    public GameObject LootItemCreation(string prefabName, Vector3 initialPos, int objId, int quantity, int typeId)
    {
        MuseLog.Log("[Enter] PrefabInstantiaterImp::LootItemCreation()");
        bundleRoot = "Nest";
        // For example, objId 5, typeId 12 and quantity 3 give "_LootId:5_itemId:12_q:3".
        string customName = string.Format("_LootId:{0}_itemId:{1}_q:{2}", objId, typeId, quantity);
        MuseLog.Log("[Info] Try to create loot: " + prefabName + " with object name: " + customName);
        GameObject rtnObj = CreatePrefab(prefabName, initialPos, customName);
        MuseLog.Log("[Leave] PrefabInstantiaterImp::LootItemCreation()");

        return rtnObj;
    }

    // Non-nest items, usually are firgures or animations ► no need to keep their position, create by its position
    public GameObject NonNestItemCreation(string prefabName, Vector3 initialPos, string customName="")
    {
        MuseLog.Log("[Enter] PrefabInstantiaterImp::NonNestItemCreation()");
        bundleRoot = "Nest";
        GameObject rtnObj = CreatePrefab(prefabName, initialPos, customName);
        MuseLog.Log("[Leave] PrefabInstantiaterImp::NonNestItemCreation()");
        return rtnObj;
    }

    // Icons
    public GameObject IconItemCreation(string prefabName, Vector3 initialPos, string customName = "")
    {
        MuseLog.Log("[Enter] PrefabInstantiaterImp::IconItemCreation()");
        bundleRoot = "Icons";
        // Unlike the other creators, this uses the overload that checks whether the "Icons" bundle
        // is already loaded and instantiates from it directly.
        GameObject rtnObj = CreatePrefab("Icons", prefabName, initialPos, customName);
        MuseLog.Log("[Leave] PrefabInstantiaterImp::IconItemCreation()");
        return rtnObj;
    }

    // The common nest items creation, items should be able to move and store their position to the database.
    public GameObject CommonCreation(string prefabName, JsonData in_data)
    {
        MuseLog.Log("[Enter] PrefabInstantiaterImp::CommonCreation()");
        bundleRoot = "Nest";

        // Get the item information from initialize data
        JsonData itemData = in_data;
        Vector3 pos = Vector3.zero;
        int posNum = 0;

        // The flag is reset on each call because it outlives the call. Only the key lookup decides
        // the mode: any plantZoneId present sets it, even a non-numeric one, and a failed lookup
        // leaves position mode.
        plantZonePosMode = false;
        try
        {
            int.TryParse(itemData["plantZoneId"].ToString(), out posNum);
            plantZonePosMode = true;
        }
        catch (Exception e)
        {
            MuseLog.Log("[Info] Exception:" + e.Message);
            MuseLog.Log("[Info] There's no \"plantZoneId\" information in JsonData.");
        }

        if(!plantZonePosMode)
        {
            try
            {
                double posX = 0;
                double posY = 0;
                double posZ = 0;
                // Reads z, y and x in turn. A missing coordinate throws and leaves pos at zero for
                // the whole item, while a non-numeric one reads as 0.
                string tmpStr = itemData["position"]["z"].ToString();
                double.TryParse(tmpStr, out posZ);
                tmpStr = itemData["position"]["y"].ToString();
                double.TryParse(tmpStr, out posY);
                tmpStr = itemData["position"]["x"].ToString();
                double.TryParse(tmpStr, out posX);
                pos = new Vector3((float)posX, (float)posY, (float)posZ);
            }
            catch (Exception e)
            {
                MuseLog.Log("[Info] Exception:" + e.Message);
                MuseLog.LogWarning("[Warn] There's also no \"position\" information in JsonData, try to parse \"plantZoneId\"");
                
            }
        }


        // Both id and item.id are required here. objId becomes, for example, "8_itemId:3", so the
        // object is named "_id:8_itemId:3", the form PlantZone parses.
        string objId = itemData["id"].ToString();
        MuseLog.Log("[Info] The object id is: " + objId);
        objId = objId + "_itemId:" + itemData["item"]["id"].ToString(); // For C# dictionary schema use

        GameObject rtnObj = null;
        if(plantZonePosMode)
        {
            foreach(PlantZone zone in NestMenu.AllPlantZones)
            {
                string plantZoneId = itemData["plantZoneId"].ToString();
                if (zone.name == "_PlantZone:" + plantZoneId)
                {
                    MuseLog.Log("[Info] The item should put in plant zone ID: " + plantZoneId);
                    rtnObj = CreatePrefab(prefabName, zone.transform.position, "_id:" + objId);
                    // The item is recorded in the zone map only if that zone is already
                    // registered and getNest has not listed it there; if no zone name matches,
                    // nothing is created and null is returned.
                    if(NestMenu.PlantZoneItemMap.ContainsKey(zone.name) && !NestMenu.PlantZoneItemMap[zone.name].Contains("_id:" + objId))
                    {
                        NestMenu.PlantZoneItemMap[zone.name].Add("_id:"  + objId);
                        MuseLog.Log(string.Format("[Info] Add item: {0} to plant zone: {1}", ("_id:" + objId), zone.name));
                    }
                    break;
                }
            }
        }
        else
        {
            rtnObj = CreatePrefab(prefabName, pos, "_id:" + objId);
        }

        MuseLog.Log("[Leave] PrefabInstantiaterImp::CommonCreation()");
        return rtnObj;
    }

    /// <summary>
    /// When the named bundle is already loaded, it instantiates at once and names the object after
    /// the prefab rather than objId. Otherwise it requests a load from bundleRoot, and the callback
    /// applies objId. Any exception, including one from a null bundle, is logged and returns null.
    /// </summary>
    private GameObject CreatePrefab(string parentFolderName, string name, Vector3 pos, string objId)
    {
        MuseLog.Log("[Info] Try to create: " + name + " ,ID: " + objId);
        bool playTest = false;
        // Cleared first so a stale object from an earlier call is not returned.
        this.gameObj = null;
        if (!playTest)
        {
            try
            {                
                IMuseBundle bundle = MuseBundleLoader.GetBundle(parentFolderName);
                if (!bundle.Loaded)
                {
                    MuseBundleStore.Instance.LoadObjectEx(bundleRoot, name, new LoadCallbackEx(BundleItemLoadCallBack), objId, pos, 0);
                }
                else
                {
                    this.gameObj = (GameObject)UnityEngine.Object.Instantiate(bundle.GetObject(name), pos, Quaternion.identity);
                    this.gameObj.name = name;
                }      
            }
            catch (Exception e)
            {
                MuseLog.LogError("[Error] Unable to load the object " + bundleRoot + ".unity3D#" + name + " with MuseBundleStore");
                MuseLog.Log("Please check the " + bundleRoot + ".unity3D is in the server or not, and confirm the server is working");
                MuseLog.Log("Exception: " + e.Message);
                return null;
            }
        }

        return this.gameObj;
    }

    private GameObject CreatePrefab(string name, Vector3 pos, string objId)
    {        
        MuseLog.Log("[Info] Try to create: " + name + " ,ID: " + objId);
        bool playTest = false;
        this.gameObj = null;
        if (!playTest)
        {
            try
            {
                MuseBundleStore.Instance.LoadObjectEx(bundleRoot, name, new LoadCallbackEx(BundleItemLoadCallBack), objId, pos, 0);
            }
            catch (Exception e)
            {
                MuseLog.LogError("[Error] Unable to load the object " + bundleRoot + ".unity3D#" + name + " with MuseBundleStore");
                MuseLog.Log("Please check the " + bundleRoot + ".unity3D is in the server or not, and confirm the server is working");
                MuseLog.Log("Exception: " + e.Message);
                return null;
            }
        }

        return this.gameObj;
    }

    /// <summary>
    /// Instantiates at pos and renames the result to id when id is non-empty. A null asset leaves
    /// gameObj untouched, while a result that is not a GameObject sets it to null.
    /// </summary>
    private void BundleItemLoadCallBack(UnityEngine.Object loaded, string id, Vector3 pos)
    {
        MuseLog.Log("[Enter] BundleItemLoadCallBack()");
        if (loaded == null)
        {            
            MuseLog.LogError("[Error] Unable instantiate this prefab, the \"loaded\" is null");
            return;
        }

        this.gameObj = UnityEngine.Object.Instantiate(loaded, pos, Quaternion.identity) as GameObject;
        if (this.gameObj != null)
        {
            if (id != string.Empty)
            {
                this.gameObj.name = id;
            }
        }
        else
        {
            MuseLog.LogError("[Error] Unable instantiate this prefab, id: " + id);
        }
        MuseLog.Log("[Leave] BundleItemLoadCallBack()");
    }


}
