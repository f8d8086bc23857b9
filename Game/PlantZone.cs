/*
 * Drives one drop target in the nest scene, which widens itself and moves its PoisonGas child
 * while any item is being dragged. On a left-button release over the zone, it tries to assign the
 * picked-up object here. The drop needs an empty zone, an item plantZoneType from QuerySystem that
 * matches this zone's type, a numeric instance id and an initialized NestSystem; otherwise the
 * object returns to the drag start. On success it updates NestMenu.PlantZoneItemMap, carries along
 * items left in the zone where the drag began, and passes the moves to NestSystem. Holding the
 * button past a short delay raycasts from the mouse and picks up the nest object hit.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PlantZone : MonoBehaviour {

    /// <summary>
    /// Shared by every zone: while true, all zones are drawn wide so a dragged item can land on
    /// them, and it is cleared after a successful drop.
    /// </summary>
    public static bool itemIsDragging = false;

    private bool isMouseLeftDown;
    private float dragTimer;

    public string plantZoneType = "floor";
    
    /// <summary>
    /// Markers used to cut ids out of object names such as "_id:12_itemId:34", the form
    /// CommonCreation in PrefabInstantiaterImp gives nest items.
    /// </summary>
    private string idIndex = "_id:";
    private string itemIdIndex = "_itemId:";

    // A trigger to move the object
    private float triggerMoveTime = 0.2f;

    public Color floorColor = new Color(0.7254902f, 0.2745098f, 0.2745098f);
    public Color ceilingColor = new Color(1, 1, 0);
    public Color neighborCaredColor = new Color(1, 1, 1);

    private GameObject m_placeObject;
    public GameObject placeObject
    {
        get
        {
            return m_placeObject;
        }

        set
        {
            m_placeObject = value;
        }
    }

    /// <summary>
    /// Parses the text after "_PlantZone:" in the object name, so "_PlantZone:7" gives 7, and text
    /// that is not a number leaves the TryParse result at 0.
    /// </summary>
    public int id
    {
        get
        {
            int rtnId = 0;
            string numStr = name.Substring(name.IndexOf("_PlantZone:") + "_PlantZone:".Length);
            int.TryParse(numStr, out rtnId);
            return rtnId;
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // The zone stretches to 2.5 along x while dragging and shrinks to 0.1 otherwise, with the
        // PoisonGas child repositioned to suit each size.
        if(itemIsDragging)
        { 
            gameObject.transform.localScale = new Vector3(2.5f, 1.5f, 1.5f);
            Transform poison = gameObject.transform.FindChild("PoisonGas");
            poison.localPosition = new Vector3(-0.25f, 0 , 0);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(0.1f, 1.5f, 1.5f);
            Transform poison = gameObject.transform.FindChild("PoisonGas");
            poison.localPosition = new Vector3(-6, 0, 0);
        }
        
        RaycastHit hit;
        // A press counts only when it starts on this zone, but the release below is checked
        // wherever the press began.
        if(Input.GetMouseButtonDown(0) && NestMenu.Instance.MouseOnNestObject(gameObject, Input.mousePosition, out hit))
        {
            isMouseLeftDown = true;
        }
        if(Input.GetMouseButtonUp(0))
        {
            isMouseLeftDown = false;
            // A drop is handled only when the button is released over this zone, NestMenu has no
            // drag item, and a picked-up object exists.
            if( NestMenu.Instance.MouseOnNestObject(gameObject, Input.mousePosition, out hit) &&
                NestMenu.Instance.dragItem == null && 
                placeObject != null)
            {
                // For "_id:12_itemId:34" the instance id is the text between the two markers
                // ("12"), and the type id is everything after "_itemId:" ("34").
                string placeObjectInstanceId = placeObject.name.Substring(placeObject.name.IndexOf(idIndex) + idIndex.Length, placeObject.name.IndexOf(itemIdIndex) - placeObject.name.IndexOf(idIndex) - idIndex.Length);
                string placeObjectTypeId = placeObject.name.Substring(placeObject.name.IndexOf(itemIdIndex) + itemIdIndex.Length);
                MuseLog.Log("[Info] The nest item id: " + placeObjectInstanceId + " type id: " + placeObjectTypeId + " dropped to " + gameObject.name);
                
                // Check the plant zone has something or not
                bool isZoneHasItem = false;
                // The indexer needs this zone's name as a map key. An occupied zone rejects the
                // drop and snaps the object back, though the type check below still runs and logs.
                if (NestMenu.PlantZoneItemMap[gameObject.name].Count > 0)
                {
                    isZoneHasItem = true;
                    placeObject.transform.position = NestMenu.Instance.initialDragPos;
                    foreach (string itemStr in NestMenu.PlantZoneItemMap[gameObject.name])
                    {
                        MuseLog.Log("[Info] The nest item: " + itemStr + " is already in this plant zone");
                    }
                }

                // Check if the item type is fit this plant zone
                bool isTypeFail = false;
                int typeId = 0;
                string zoneType = string.Empty;
                int.TryParse(placeObjectTypeId, out typeId);
                // The type id must already be in QuerySystem's item map, because that lookup
                // indexes its dictionary directly.
                JsonData data = QuerySystem.Instance.GetItemDataFromId(typeId);

                MuseLog.Log("[Info] Plant zone type: " + plantZoneType);
                // Check if the item type should be put on the wall or on the floor, key name is "plantZoneType"
                try
                {
                    // When the key is missing or the read throws, zoneType stays empty, which
                    // differs from the default "floor", so the drop is rejected.
                    zoneType = data["plantZoneType"].ToString().ToLower();
                }
                catch(System.Exception e)
                {
                    MuseLog.LogWarning("[Warn] Unable to get \"plantZoneType\" from the JsData of nest item: " + typeId);
                    MuseLog.Log("Exception: " + e.Message);
                }
                MuseLog.Log("[Info] Nest item type ID: " + placeObjectTypeId + ", plant zone type: " + zoneType);
                if (zoneType != plantZoneType)
                {
                    MuseLog.Log("[Info] This item cannot put here. Item type ID:" + placeObjectTypeId);
                    isTypeFail = true;
                    placeObject.transform.position = NestMenu.Instance.initialDragPos;
                }

                int id = -1;
                // All four conditions must hold, and the parsed instance id in id is used by the
                // final MoveItems call.
                if(!isTypeFail && !isZoneHasItem && int.TryParse(placeObjectInstanceId, out id) && NestSystem.Instance.IsInitialized)
                {
                    NestMenu.PlantZoneItemMap[gameObject.name].Add(placeObject.name);
                    MuseLog.Log("[Info] Assign " + placeObject.name + " into plant zone: " + gameObject.name);
                    // Every NestObjectType in the scene goes back to the Nest layer, but only the
                    // dropped object has its moving flag cleared.
                    NestObjectType[] arr = FindObjectsOfType(typeof(NestObjectType)) as NestObjectType[];
                    foreach (NestObjectType type in arr)
                    {
                        if(type.name == placeObject.name)
                        {
                            type.isMoving = false;
                        }
                        type.gameObject.layer = LayerMask.NameToLayer("Nest");
                    }                   
                    itemIsDragging =  false;  


                    MouseCursorMode.IsShow = true;
                    NeighborsMenu.IsShow = true;
                    NestMissionMenu.Instance.IsShow = true;
                     
                    foreach(PlantZone zone in NestMenu.AllPlantZones)
                    {
                        // The source zone is the one at the drag start, with a squared distance
                        // under 0.05 (about 0.22 units) counting as the same spot, and only the
                        // first match is handled.
                        if((NestMenu.Instance.initialDragPos - zone.transform.position).sqrMagnitude < 0.05f)
                        {
                            NestMenu.PlantZoneItemMap[zone.name].Remove(placeObject.name);
                            MuseLog.Log("[Info] The item is originally in plant zone: " + zone.name + ", update the PlantZoneItemMap");
                            if (NestMenu.PlantZoneItemMap[zone.name].Count > 0)
                            {
                                MuseLog.Log("[Info] There are still items in the plant zone, move them also.");
                                // Items still listed in the source zone follow the dragged one:
                                // each is added here, handed to NestSystem.MoveItems, and either
                                // given this zone as its patrol origin or placed on it directly.
                                foreach (string itemName in NestMenu.PlantZoneItemMap[zone.name])
                                {
                                    NestMenu.PlantZoneItemMap[gameObject.name].Add(itemName);
                                    MuseLog.Log("[Info] Move item: " + itemName + " to plant zone: " + gameObject.name);

                                    // Move those items to the dragged place also
                                    NestSystem.Instance.MoveItems(ItemNameParser(itemName)[idIndex], ItemNameParser(gameObject.name)["_PlantZone:"]);

                                    GameObject itemObj = GameObject.Find(itemName);
                                    if(itemObj != null)
                                    {
                                        RandomPatrolNPCControl moveScript = itemObj.GetComponentInChildren(typeof(RandomPatrolNPCControl)) as RandomPatrolNPCControl;
                                        if (moveScript != null)
                                        {
                                            moveScript.initialPosition = gameObject.transform.position;
                                            MuseLog.Log("[Info] The item's initial position set to: " + gameObject.name);
                                        }
                                        else
                                        {
                                            itemObj.transform.position = gameObject.transform.position;
                                        }
                                    }
                                }
                                // The source list is cleared after the loop, because changing a
                                // list while enumerating it throws.
                                NestMenu.PlantZoneItemMap[zone.name].Clear();
                            }
                            break;
                        }
                    }                    
                    
                    NestSystem.Instance.MoveItems(id, ItemNameParser(gameObject.name)["_PlantZone:"]);
                }
            }
        }

        // While the button stays down after a press on this zone, every 0.2 seconds it raycasts
        // from the mouse and makes any NestObjectType hit the placeObject.
        if(isMouseLeftDown)
        {
            dragTimer += Time.deltaTime;
            if (dragTimer > triggerMoveTime)
            {
                Vector2 vec2 = Input.mousePosition;
                Vector3 farV3 = Camera.main.ScreenToWorldPoint(new Vector3(vec2.x, vec2.y, Camera.main.nearClipPlane));
                // The ray starts at the near-plane point under the mouse and heads toward a point
                // whose depth equals the camera's x coordinate.
                Vector3 nearV3 = Camera.main.ScreenToWorldPoint(new Vector3(vec2.x, vec2.y, Camera.main.transform.position.x));
                Vector3 dir = nearV3 - farV3;
                if (Physics.Raycast(farV3, dir, out hit, Mathf.Infinity))
                {
                    NestObjectType type = hit.collider.GetComponent<NestObjectType>();
                    if (type != null)
                    {
                        // Each timer tick while held shifts the hit object by another unit on x.
                        type.gameObject.transform.position += new Vector3(1.0f, 0, 0);
                        placeObject = type.gameObject;
                    }
                    else
                    {
                        MuseLog.Log("[Info] Unable to find NestObjectType in " + gameObject.name);
                    }
                }
                dragTimer = 0;
            }
        }
    }

    /// <summary>
    /// Splits a name on '_' and keeps each "tag:number" piece keyed as "_tag:", so
    /// "_id:12_itemId:34" gives {"_id:": 12, "_itemId:": 34}. Pieces without exactly one ':' or
    /// with a non-numeric value are skipped, and a repeated tag makes Add throw.
    /// </summary>
    private Dictionary<string, int> ItemNameParser(string name)
    {
        Dictionary<string, int> rtnDict = new Dictionary<string, int>();
        string[] withTag = name.Split('_');
        foreach (string e in withTag)
        {
            int result = 0;
            string[] noTag = (e).Split(':');
            if (noTag.Length == 2 && int.TryParse(noTag[1], out result))
            {
                rtnDict.Add("_" + noTag[0] + ":", result);
            }
        }

        return rtnDict;
    }
}
