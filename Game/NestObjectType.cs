/*
 * Drives one nest item in the scene. Each frame it reads its id and item type id from tokens in
 * its GameObject name and scales itself by its growth stage from NestSystem. When the mouse ray
 * lands on it, it shows an outline glow and the shared hover hint. A left click acts by NestMenu's
 * cursor mode: SELECT tends the item, subject to stamina at home or a five-care limit at a
 * neighbor's, or opens BuildingMenu for a building at stage 999. CLEAR asks for confirmation and
 * then clears the item through NestSystem, and MOVE toggles dragging. While isMoving is set,
 * Update snaps the item onto a PlantZone under the cursor or makes it follow the mouse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class NestObjectType : InterObject {
    //control the maximum number of obstacle will grow
    private const int obstacleGrowMax = 6;

    #region Override Properties
    public Color originalColor;
    
    /// <summary>
    /// Shader property that ShowOutlineGlow sets to witherColor on child renderers of items listed
    /// as withered.
    /// </summary>
    public string witherColorProp;
    public Color witherColor;
    
    public Color readyColor = new Color(0, 1, 0, 0);
    
    public Color notReadyColor = new Color(1, 0, 0, 0);
    /// <summary>
    /// Minimum seconds between handled SELECT clicks. timer counts up every frame and is reset
    /// after each handled tend attempt.
    /// </summary>
    public float preventRepeatTime = 0.5f;
    /// <summary>
    /// Indexed by stage minus one, used only for stages from 1 to Length - 1. With 4 entries,
    /// stages 1 to 3 use entries 0 to 2, and any other stage, such as 999, resets the scale to one.
    /// </summary>
    public Vector3[] growScales;
    
    /// <summary>
    /// Shader color property tinted on the "_Outline" child's renderer.
    /// </summary>
    public string outlineColorProp = "_Color";
    #endregion

    #region Detail Msg
    
    //---Show detail msg---//
    private String neighborClearStrDefault = "Help to clear it";
    private String neighborTendStrDefault = "Help to tend it";
    private String neighboReviveStrDefault = "Help to revive it";
    private String neighborUnableToTendDefault = "You cannot tend it";
    private String neighborUnableToBuildDefault = "You cannot help to build";
    
    private String homeItemWitheredDefault = "Withered";
    private String homeItemClearObsDefault = "Clear it";
    private String homeItemTendDefault = "Ready to tend";
    private String homeItemConstructDefault = "Construct it";
    private String homeItemHarvestDefault = "Harvest";
    private String homeItemReadyDefault = "Ready in ";
    private String homeItemSecDefault = " Secs.";

    #endregion

    private float timer;
    /// <summary>
    /// While false, Update hides the outline at the start of each frame before the hover test can
    /// show it again.
    /// </summary>
    private bool mouseOver;

    protected override void Enter(InterObject inter)
    {
        
    }

    /// <summary>
    /// Queries QuerySystem on every access, re-parsing the name through itemTypeId each time.
    /// Update compares the result with "DECORATION" and "OBSTACLE".
    /// </summary>
    public string ItemType
    {
        get
        {
            string valueReturn = string.Empty;

            string temp = string.Empty;
            MuseSingleton<QuerySystem>.Instance.GetItemTypeFromId(itemTypeId, out valueReturn,out temp);
            return valueReturn;
        }
    }

    public PlantZone plantZone
    {
        get;
        set;
    }

    /// <summary>
    /// Parses the object name on every call and falls back to 0 when the "_itemId:" token is
    /// absent.
    /// </summary>
    public int itemTypeId {
        get {
            System.Collections.Generic.Dictionary<string, int> tempDic = NestMenu.Instance.ItemNameParser(base.name);
            if (tempDic.ContainsKey(itemIdIndex)) {
                return tempDic[itemIdIndex];
            } else {
                return 0;
            }
        }
    }

    public static bool ableToSelectMenu = false;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Shared by all recursive calls of FindRendererInChild. It counts descents that found nothing,
    /// is reset to 0 only when a renderer is found, and once above 5 it stops the sibling loop.
    /// </summary>
    int stackCounter;

    /// <summary>
    /// Depth-first search that returns the object's own renderer, or else the first renderer found
    /// among its children and their descendants. Returns null when there is none.
    /// </summary>
    private Renderer FindRendererInChild(GameObject in_gameObj) {
        Renderer in_renderer = null;
        if (in_gameObj.renderer != null) {
            return in_gameObj.renderer;
        } else if (in_gameObj.transform.childCount > 0) {
            /* Traverse gameobject's child */
            for (int i = 0; i < in_gameObj.transform.childCount; i++) {
                Transform tempChild = in_gameObj.transform.GetChild(i);
                try {
                    in_renderer = tempChild.renderer;
                } catch (Exception ex) {
                    MuseLog.Log("[Info] Unable to find the renderer in: " + tempChild.name);
                    MuseLog.Log("Exception: " + ex.Message);
                }

                if (in_renderer == null) {
                    stackCounter += 1;
                    in_renderer = FindRendererInChild(tempChild.gameObject);
                    if (in_renderer != null) {
                        break;
                    }
                } else {
                    stackCounter = 0;
                    break;
                }

                if (stackCounter > 5) {
                    break;
                }
            }
        }
        return in_renderer;
    }

    /// <summary>
    /// Dictionary keys produced by ItemNameParser. Object names carry the id and item type tokens,
    /// and PlantsRemainingTime entries also carry the ready and wither times.
    /// </summary>
    private string idIndex = "_id:";
    private string readyTimeIndex = "_r:";
    private string itemIdIndex = "_itemId:";
    private string witherTimeIndex = "_w:";
    /// <summary>
    /// Overwritten each frame by TryGetValue, which writes 0 rather than keeping -1 when a token is
    /// missing.
    /// </summary>
    private int tempId = -1;
    private int tempItemTypeId = -1;

    public bool isMoving;

    /// <summary>
    /// Offset from the cursor's world point to the item at drag start. Only its y part is applied
    /// while following the mouse.
    /// </summary>
    private Vector3 colliderOffset = Vector3.zero;
    private Vector3 hintBoardOffset = Vector3.zero;

    // Update is called once per frame
    void Update()
    {
        /* Get the Ray on the mouse position */
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        timer += Time.deltaTime;

        NestMenu.Instance.ItemNameParser(gameObject.name).TryGetValue(idIndex, out tempId);
        NestMenu.Instance.ItemNameParser(gameObject.name).TryGetValue(itemIdIndex, out tempItemTypeId);

        if (!mouseOver)
        {
            ShowOutlineGlow(gameObject, string.Empty, new Color(0f, 0f, 0f, 1f), false, true);
        }

        RaycastHit hit;
        Color fontColor = new Color(1, 0, 0, 1);
        Color readyIndicatorColor = new Color(1, 0, 0, 1);
        string msgToDisplay = string.Empty;
        string glowColorFormat = string.Empty;

        // True when the nest being viewed belongs to a neighbor rather than the player.
        bool isMouseOverNeighbor = (MuseSingleton<AccountSystem>.Instance.selfId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId );
        
        msgToDisplay = ComposeHintMsgAndGlowColor(tempId, isMouseOverNeighbor, out glowColorFormat, out fontColor, out readyIndicatorColor);

        ReadyIndicator readyIndicatorObj = (ReadyIndicator)transform.GetComponentInChildren(typeof(ReadyIndicator));
        if (readyIndicatorObj != null)
        {
            // The indicator shows only when the red component is not exactly 1, which excludes the
            // default red, and never for decorations.
            if (readyIndicatorColor.r == 1 || ItemType == "DECORATION")
            {
                readyIndicatorObj.renderer.enabled = false;
            }
            else
            {
                readyIndicatorObj.renderer.enabled = true;
            }
        }

        /* scale plant by growth stage */
        int scaleTemp = -100;
        // TryGetValue runs before the type check, so scaleTemp is set even for decorations. It
        // becomes 0 when the item has no stage entry, and the building check below relies on this
        // value.
        if (MuseSingleton<NestSystem>.Instance.ItemStages.TryGetValue(tempId, out scaleTemp) && "DECORATION" != ItemType)
        {
            if (growScales.Length > 0 && scaleTemp > 0 && scaleTemp < growScales.Length)
            {
                gameObject.transform.localScale = growScales[scaleTemp-1];
            }
            else
            {
                gameObject.transform.localScale = new Vector3(1,1,1);
            }
        }
        /* !end */

        int layerMask = (NestMenu.Instance.IsAnyWindowShow() || NestMissionMenu.Instance.IsMouseOverButton())
            ? (1 << LayerMask.NameToLayer("Native GUI"))
            : (1 << LayerMask.NameToLayer("Nest"));
        // While a NestMenu window is open or the mouse is over a mission button, only the "Native
        // GUI" layer is tested, so items under the GUI get no hover.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {

            // All nest items write to this one label. Items the ray misses clear it in the branch
            // below.
            GameObject hintObj = GameObject.Find("HintText");
            HintLabel hintText = (HintLabel)hintObj.GetComponent(typeof(HintLabel));
            // A name containing "_id:" marks a nest item. MouseOnNestObject then checks that it is
            // this item before the glow and hint are shown.
            if (hit.collider.gameObject.name.Contains(idIndex))
            {
                if (NestMenu.Instance.MouseOnNestObject(gameObject,Input.mousePosition,out hit)) {
                    ShowOutlineGlow(gameObject, glowColorFormat, readyIndicatorColor, true, false);

                    // Lifts the hint above the pivot by the collider object's local y scale.
                    hintBoardOffset = new Vector3(0,gameObject.collider.gameObject.transform.localScale.y,0);
                    Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(gameObject.transform.position + hintBoardOffset);
                    Vector2 tempPos = screenPos;
                    tempPos += new Vector2(5, 0);
                    // Keeps a label about 40 px tall on screen. At height 1080, a y of 1000 gives
                    // 1040 / 1080 ≈ 0.96, so y is pinned to 1026.
                    if ((tempPos.y + 40)/Screen.height >= 0.95) {
                        hintText.SetPosition(new Vector2(tempPos.x, Screen.height * 0.95f));
                    } else {
                        hintText.SetPosition(tempPos);
                    }
                    hintText.TextColor = fontColor;
                    hintText.guiText.text = msgToDisplay;
                }
            }
            else
            {
                hintText.guiText.text = string.Empty;
                mouseOver = false;
            }
        }
        else
        {
            GameObject currentHintObj = GameObject.Find("HintText");
            HintLabel currentHint = (HintLabel)currentHintObj.GetComponent(typeof(HintLabel));
            if (currentHint != null)
                currentHint.guiText.text = string.Empty;
            mouseOver = false;
        }
        
        
        // Clicks are ignored while the care message or a mission menu is open, or while the mouse
        // is over a mission button.
        if (Input.GetMouseButtonUp(0)
            && !NeighborCareMsg.Instance.IsShow
            && !DetailedMissionMenu.Instance.IsShow
            && !MoreMissionMenu.Instance.IsShow
            && !NestMissionMenu.Instance.IsMouseOverButton()
        )
        {
            if (NestMenu.Instance.MouseOnNestObject(gameObject, Input.mousePosition, out hit)) {
                string tempName = hit.collider.gameObject.name;
                if (tempName.Contains(idIndex)) {
                    System.Collections.Generic.Dictionary<string, int> tempDic = new System.Collections.Generic.Dictionary<string, int>();
                    tempDic = NestMenu.Instance.ItemNameParser(tempName);

                    // objId comes from the clicked collider's name, while tempId and
                    // tempItemTypeId come from this object's name. Both are used below.
                    int objId = tempDic[idIndex];

                    MuseLog.Log("[Info] Mouse left up on object id: " + tempId.ToString() + ", item type id: " + tempItemTypeId.ToString());
                    if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.SELECT) {
                        /* Execute Tending */
                        if (timer > preventRepeatTime) {
                            if (MuseSingleton<AccountSystem>.Instance.selfId == MuseSingleton<AccountSystem>.Instance.viewingNeighborId)
                            {
                                //In our home
                                if (MuseSingleton<QuerySystem>.Instance.IsInitialized) {
                                    LitJson.JsonData tempItemData = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(tempItemTypeId);

                                    // A building is sent to BuildingMenu only at stage 999. Other
                                    // types that are not decorations go to tending.
                                    if (tempItemData.Contains("type") && tempItemData["type"].ToString().ToLower() == "building" && scaleTemp == 999)
                                    {
                                        BuildingMenu.Instance.ObjId = tempId;
                                        BuildingMenu.Instance.SetBuildingMatJsData(tempItemData);
                                        BuildingMenu.Instance.IsShow = true;
                                    }
                                    else if (tempItemData["type"].ToString().ToLower() != "decoration"){
                                        // Tending at home needs an initialized inventory with
                                        // energy above zero. Otherwise a warning appears above the
                                        // object named "Player".
                                        if (MuseSingleton<InventorySystem>.Instance.IsInitialized
                                            && MuseSingleton<InventorySystem>.Instance.energy>0) {
                                            CareOnNestItem(objId, tempItemTypeId,scaleTemp, false);
                                        } else {
                                            
                                            GameObject player = GameObject.Find("Player");
                                            StartCoroutine(NestMenu.Instance.ShowWarnMessage(
                                                player.transform.position+new Vector3(0,2,-2),
                                                "Not enough stamina"));
                                        }
                                    }
                                }
                            } else {
                                //In neighbor's home
                                if (MuseSingleton<NestSystem>.Instance.NeighborCareableItemIds.Contains(objId)) {
                                    // At most five cares per neighbor visit. Adding objId to
                                    // AllMyCares and removing it from the careable set stops the
                                    // same item being tended twice.
                                    if (MuseSingleton<NestSystem>.Instance.AllMyCares.Count < 5) {
                                        CareOnNestItem(objId, tempItemTypeId, scaleTemp, true);
                                        MuseSingleton<NestSystem>.Instance.AllMyCares.Add(objId);
                                        MuseSingleton<NestSystem>.Instance.NeighborCareableItemIds.Remove(objId);
                                    } else {
                                        GameObject player = GameObject.Find("Player");
                                        StartCoroutine(NestMenu.Instance.ShowWarnMessage(
                                            player.transform.position+new Vector3(0,2,-2),
                                            "You work too much in this neighbor."));
                                    }
                                } else {
                                    GameObject player = GameObject.Find("Player");
                                    StartCoroutine(NestMenu.Instance.ShowWarnMessage(
                                        player.transform.position+new Vector3(0,2,-2),
                                        "You cannot tend this plant again."));
                                    MuseLog.Log(string.Format("[Info] This item: {0} is not careable in neighbor",objId));
                                }
                            }
                            // Reset only after a SELECT click inside the debounce window, so
                            // clicks in other modes do not delay tending.
                            timer = 0;
                        }
                        /* !end Execute Tending */
                    } else if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.CLEAR) {
                        /* Execute clear item */
                        if (ItemType == "OBSTACLE")
                        {
                            MuseLog.Log("[Info] The item is OBSTACLE, users cannot clear it.");
                        }
                        else
                        {
                            if (!NestMenu.Instance.IsPlayerBlockMode())
                            {
                                // The yes button carries objId, and ClearOnNestItem is its
                                // callback. Nothing is cleared until the player confirms.
                                GenernalMsgWnd.Instance.genernalMsgWndType = GenernalMsgWndType.YesNo;
                                GenernalMsgWnd.Instance.SetTitle("Confirm sell");
                                GenernalMsgWnd.Instance.Content = "Do you want to remove it?";
                                GenernalMsgWnd.YesFunction yesFunc = new GenernalMsgWnd.YesFunction(this.ClearOnNestItem);
                                GenernalMsgWnd.Instance.yesBtn.mouseClickFunction = yesFunc;
                                GenernalMsgWnd.Instance.yesBtn.id = objId;
                                GenernalMsgWnd.Instance.IsShow = true;
                            }
                        }
                    } else if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.MOVE) {
                        if (ItemType == "OBSTACLE")
                        {
                            MuseLog.Log("[Info] The item is OBSTACLE, users cannot move it.");
                        }
                        else
                        {
                            NestObjectType[] tempObjType = FindObjectsOfType(typeof(NestObjectType)) as NestObjectType[];

                            // Starting a drag puts every nest item on "Default" and only this one
                            // on "Nest", so Nest-layer raycasts see just the dragged item.
                            if (!this.isMoving) {    //start moving the selected items (set layer to "Nest" and keep other layers)
                                if (!NestMenu.Instance.IsPlayerBlockMode())
                                {
                                    this.isMoving = true;
                                    MuseLog.Log("[Info] Start moving the nest item: " + gameObject.name);
                                    PlantZone.itemIsDragging = true;

                                    NestMenu.Instance.initialDragPos = this.gameObject.transform.position;
                                    Vector2 tempScreenPos = Input.mousePosition;

                                    // Uses the camera's x position as the depth. The dragged
                                    // position's x is later forced to 0.
                                    Vector3 tempPoint = Camera.mainCamera
                                        .ScreenToWorldPoint(new Vector3(tempScreenPos.x, tempScreenPos.y, Camera.mainCamera.transform.position.x));
                                    colliderOffset = this.gameObject.transform.position - tempPoint;
                                    foreach (NestObjectType item in tempObjType) {
                                        item.gameObject.layer = LayerMask.NameToLayer("Default");
                                    }
                                    this.gameObject.layer = LayerMask.NameToLayer("Nest");

                                    if (NestMenu.Instance.playerHolder != null) {
                                        NestMenu.Instance.playerHolder.active = false;
                                    }
                                    MouseCursorMode.IsShow = false;
                                    NeighborsMenu.IsShow = false;
                                    NestMissionMenu.Instance.IsShow = false;
                                }
                            } else {    //reset Initial
                                // A second MOVE click always ends the drag by returning the item
                                // to initialDragPos and putting every item back on the "Nest"
                                // layer.
                                this.isMoving = false;
                                PlantZone.itemIsDragging = false;
                                MuseLog.Log("[Info] Target location is not in the plant zone");
                                MuseLog.Log(string.Format("[Info] Set the initial drag position to ({0},{1},{2})", NestMenu.Instance.initialDragPos.x, NestMenu.Instance.initialDragPos.y, NestMenu.Instance.initialDragPos.z));
                                gameObject.transform.position = NestMenu.Instance.initialDragPos;
                                foreach (NestObjectType item in tempObjType) {
                                    item.gameObject.layer = LayerMask.NameToLayer("Nest");
                                }

                                MouseCursorMode.IsShow = true;
                                NeighborsMenu.IsShow = true;
                                NestMissionMenu.Instance.IsShow = true;
                            }
                        }
                    }
                }
            }
            // Runs for every click that passes the checks above, after whichever mode branch
            // handled it.
            if (NestMenu.Instance.playerHolder != null) {
                NestMenu.Instance.playerHolder.active = true;
            } else {
                MuseLog.Log("[Info] Unable to find the player.");
            }


        }

        if (isMoving) {
            PlantZone tempZone;
            // Over a placement zone, the item snaps to the zone's position and registers as its
            // placeObject. Elsewhere it follows the cursor on the x = 0 plane.
            if (NestMenu.Instance.isOverPlaceZone(out tempZone)) {  //can place zone
                if (tempZone != null) {
                    gameObject.transform.position = tempZone.transform.position;
                    tempZone.placeObject = this.gameObject;
                }
            } else {
                Vector2 tempScreenPos = Input.mousePosition;

                Vector3 position = Camera.mainCamera
                    .ScreenToWorldPoint(new Vector3(tempScreenPos.x, tempScreenPos.y, Camera.mainCamera.transform.position.x));
                position.y += colliderOffset.y;
                position.x = 0;
                gameObject.transform.position = position;
            }
        }



    }
	
    private struct GameObjFinalPos {
        public Vector3 finalPos;
        public GameObject gameObj;
        public Vector3 direction;
    }

    //wait for execute update stages function
    private IEnumerator MyDelay(float sec) {
        if (MuseSingleton<NestSystem>.Instance.showChange) {
            yield return new WaitForSeconds(sec);
            MuseSingleton<NestSystem>.Instance.showChange = false;
        }
    }

    //Function for care on Nest item
    private void CareOnNestItem (int objId, int typeId, int stage, bool isNeighborCare) {
        // An item with no entry in PlantsRemainingTime keeps 1000 as its remaining time, which
        // blocks its own-home care.
        int tempRemainingTime = 1000;
        int tempWitherTime = 1000;
        foreach (var str in MuseSingleton<NestSystem>.Instance.PlantsRemainingTime) {
            System.Collections.Generic.Dictionary<string, int> tempDic = NestMenu.Instance.ItemNameParser(str);

            // Each entry must contain the id, ready and wither tokens, because the dictionary
            // indexer throws on a missing key.
            if (objId == tempDic[idIndex]) {
                tempRemainingTime = tempDic[readyTimeIndex];
                tempWitherTime = tempDic[witherTimeIndex];
                MuseLog.Log("[Info] Care on item ID:" + objId.ToString());
                break;
            }
        }

        // Neighbor care ignores the ready time.
        if (isNeighborCare) {
            tempRemainingTime = 0;
        }
        // Care needs a ready time of 0, a stage other than -1 and a wither time above -2. For
        // example, a neighbor care on stage 2 with the default wither time of 1000 passes.
        if (tempRemainingTime == 0 && stage != -1 && tempWitherTime > -2) {

            if (MuseSingleton<NestSystem>.Instance.IsInitialized) {
                NestMenu.Instance.ShowTendEffect ();
				MuseSingleton<NestSystem>.Instance.CareItems(objId, isNeighborCare);
            }
        }
    }



    //Function for clear Nest item
    private void ClearOnNestItem(int objId) {
        MuseLog.Log("[Info] Try to clear this item:" + objId);
        if (MuseSingleton<NestSystem>.Instance.IsInitialized) {
            MuseSingleton<NestSystem>.Instance.ClearItems(objId);
        } else {
            MuseLog.LogError("[Error] The NestSystem is not initialized.");
        }
    }


    //Function for craft a building
    private void CraftBuilding(CommonDialog.Decision decision, object[] in_objs) {
        if (decision == CommonDialog.Decision.FINISH || decision == CommonDialog.Decision.YES) {
            if (in_objs == null || in_objs.Length < 4) {
                return;
            }

            int tempObjId = 0;
            int tempTypeId = 0;
            int stage = -1;
            if (int.TryParse((in_objs[0].ToString()), out tempObjId) && int.TryParse(in_objs[1].ToString(), out tempTypeId) 
                && int.TryParse(in_objs[2].ToString(), out stage)) {
                CareOnNestItem(tempObjId, tempTypeId, stage, false);
            }
        }
    }

    /// <summary>
    /// Looks through the direct children for the first one whose name contains "_Outline", then
    /// sets its renderer's color and visibility. Children named with "Ready" are skipped. With
    /// checkWithered set, the renderers of the other children are tinted if the item is listed as
    /// withered.
    /// </summary>
    private void ShowOutlineGlow(GameObject in_gameObj, string in_objInfo, Color in_glowColor, bool show, bool checkWithered) {
        if (in_gameObj.transform.childCount > 0) {
            bool isFoundOutline = false;
            int tempLen = in_gameObj.transform.childCount;
            for (int i = 0; i < tempLen; i++) {
                if (in_gameObj.transform.GetChild(i).name.Contains("_Outline")) {
                    Transform child = in_gameObj.transform.GetChild(i);
                    Renderer tempRenderer = FindRendererInChild(child.gameObject);
                    tempRenderer.material.SetColor(outlineColorProp, in_glowColor);
                    tempRenderer.enabled = show;
                    isFoundOutline = true;
                    break;
                } else if (in_gameObj.transform.GetChild(i).name.Contains("Ready")) {
                    continue;
                } else if (checkWithered) {
                    int id = -1;
                    NestMenu.Instance.ItemNameParser(in_gameObj.name).TryGetValue(idIndex, out id);
                    if (MuseSingleton<NestSystem>.Instance.WitheredItemIds.Contains(id)) {
                        Renderer tempRenderer = FindRendererInChild(in_gameObj.transform.GetChild(i).gameObject);
                        if (tempRenderer != null) {
                            tempRenderer.material.SetColor(witherColorProp, witherColor);
                        }
                    }
                }
            }
            // Falls back to the parent's children, so an outline placed as a sibling of the item
            // is still found.
            if (!isFoundOutline) {
                GameObject tempParent = in_gameObj.transform.parent != null ? in_gameObj.transform.parent.gameObject : null;
                if (tempParent != null) {
                    tempLen = tempParent.transform.childCount;
                    for (int i = 0; i < tempLen; i++) {
                        if (tempParent.transform.GetChild(i).name.Contains("_Outline")) {
                            Transform child = tempParent.transform.GetChild(i);
                            Renderer tempRenderer = FindRendererInChild(child.gameObject);
                            tempRenderer.material.SetColor(outlineColorProp, in_glowColor);
                            tempRenderer.enabled = show;
                            break;
                        }
                    }
                }
            }
        } else {
            // Reached for any childless item, including the hide call Update makes every frame.
            MuseLog.LogError("[Error] Unable to find the outline object in " + in_gameObj.name);
        }
    }
}
