/*
 * Per-frame mouse handling for an animal in the nest. The object's name carries "_id:" and
 * "_itemId:" fields, which Update parses to find the animal. Update resets the outline glow and
 * ready indicator, raycasts from the mouse, and when the pointer is on the animal it shows the
 * glow and a hint label. On mouse release it either tends the animal through CareOnNestItem or
 * clears it through NestSystem and destroys it, depending on NestMenu's cursor mode.
 * ShowOutlineGlow locates the "_Outline" child and colours it, and FindRendererInChild searches
 * down the hierarchy for a renderer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class NestAnimalObject : MonoBehaviour
{
    private bool isMouseOver;
    public bool isLandAnimal;

    private int objId = -1;
    private int typeId = -1;
    /// <summary>
    /// Recursion depth counter kept on the instance across FindRendererInChild calls.
    /// </summary>
    private int stackCounter = 0;

    /// <summary>
    /// Key prefixes used both to test names and to look values up in the dictionaries returned by
    /// ItemNameParser.
    /// </summary>
    private string idIndex = "_id:";
    private string itemIdIndex = "_itemId:";
    private string readyTimeIndex = "_r:";
    private string witherTimeIndex = "_w:";

    public string outlineColorProp = "_Color";
    public string witherColorProp;
    public Color witherColor;

    void Start()
    {
        
    }

    void Update()
    {
        GameObject animalObject;
        if (isLandAnimal)
        {
            // Land animals sit two levels below the object whose name carries the ids; other
            // animals sit one level below.
            animalObject = gameObject.transform.parent.gameObject.transform.parent.gameObject;
        }
        else
        {
            animalObject = gameObject.transform.parent.gameObject;
        }
        if (animalObject != null && animalObject.name.Contains(idIndex) && animalObject.name.Contains(itemIdIndex))
        {
            NestMenu.Instance.ItemNameParser(animalObject.name).TryGetValue(idIndex, out objId);
            NestMenu.Instance.ItemNameParser(animalObject.name).TryGetValue(itemIdIndex, out typeId);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            string infoText = string.Empty;
            Color hintColor = new Color(1.0f, 0, 0, 1);
            Color glowColor = new Color(1.0f, 0, 0, 1);
            // The last argument tells the helper whether a neighbour's nest is being viewed; it
            // fills the hint text, hint colour and glow colour for this object.
            string hintMsg = ComposeHintMsgAndGlowColor(objId,
                                                        (MuseSingleton<AccountSystem>.Instance.selfId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId),
                                                        out infoText,
                                                        out hintColor,
                                                        out glowColor);
            if (isLandAnimal)
            {
                // Each frame starts with the glow hidden; it is switched on further down only
                // while the mouse is on the animal.
                ShowOutlineGlow(gameObject.transform.parent.gameObject, infoText, glowColor, false, false);
            }
            else
            {
                ShowOutlineGlow(gameObject, infoText, glowColor, false, false);
            }
            
            ReadyIndicator judge = GetComponentInChildren(typeof(ReadyIndicator)) as ReadyIndicator;
            if (judge != null)
            {
                // The ready indicator is hidden when the hint colour's red channel is exactly 1.
                judge.renderer.enabled = (hintColor.r == 1.0f) ? false : true;
            }
            int layer;
            // While a window is open or the pointer is over a mission button, only the GUI layer
            // is tested, so the nest is not hit.
            if (NestMenu.Instance.IsAnyWindowShow() || NestMissionMenu.Instance.IsMouseOverButton())
                layer = 1 << LayerMask.NameToLayer("Native GUI");
            else
                layer = 1 << LayerMask.NameToLayer("Nest");
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layer))
            {
                GameObject temp = GameObject.Find("AnimalHintText");
                HintLabel hintLabel = temp.GetComponentInChildren(typeof(HintLabel)) as HintLabel;
                if (animalObject.name.Contains(idIndex))
                {
                    // A second, object-specific test decides whether the pointer is on this
                    // animal, after the layer raycast has hit something.
                    if (NestMenu.Instance.MouseOnNestObject(gameObject, Input.mousePosition, out hitInfo))
                    {
                        if (isLandAnimal)
                        {
                            ShowOutlineGlow(gameObject.transform.parent.gameObject, infoText, glowColor, true, false);
                        }
                        else 
                        {
                            ShowOutlineGlow(gameObject, infoText, glowColor, true, false);
                        }
                        if (hintLabel != null)
                        {
                            // The label is anchored above the object by its collider object's y
                            // scale, then shifted 5 px right.
                            Vector3 correctPos = new Vector3(0, gameObject.collider.gameObject.transform.localScale.y, 0);
                            Vector3 hintPos = Camera.mainCamera.WorldToScreenPoint(gameObject.transform.position + correctPos);
                            Vector2 v2 = (Vector2)hintPos;
                            v2 = v2 + 5 * Vector2.right;
                            // The label is clamped near the top edge. On a 600 px screen, y = 540
                            // gives 580/600 ≈ 0.97, so it is placed at y = 570.
                            if ((v2.y + 40) / Screen.height >= 0.95f)
                            {
                                hintLabel.SetPosition(new Vector2(v2.x, Screen.height * 0.95f));
                            }
                            else
                            {
                                hintLabel.SetPosition(v2);
                            }
                            hintLabel.TextColor = hintColor;
                            hintLabel.guiText.text = hintMsg;
                        }
                        if (Input.GetMouseButtonUp(0))
                        {
                            
                            if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.SELECT)
                            {
                                // Care requires that block mode is off and that the glow is not
                                // full red.
                                if (!NestMenu.Instance.IsPlayerBlockMode() && glowColor.r != 1.0f)
                                {
                                    // Stage 1000 is passed, so the stage != -1 test in
                                    // CareOnNestItem passes.
                                    CareOnNestItem(objId, typeId, 1000, (MuseSingleton<AccountSystem>.Instance.selfId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId));
                                }
                            }
                            else if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.CLEAR)
                            {
                                if (!NestMenu.Instance.IsPlayerBlockMode())
                                {
                                    MuseLog.Log("[Info] Try to clear animal item:" + objId);
                                    if(MuseSingleton<NestSystem>.Instance.IsInitialized)
                                    {
                                        // The server clear request goes out first, then the whole
                                        // named root object is destroyed; nothing happens while
                                        // NestSystem is uninitialized.
                                        MuseSingleton<NestSystem>.Instance.ClearItems(objId);
                                        MuseLog.Log("[Info] destroy animal: " + animalObject.name);
                                        Destroy(animalObject);
                                    }
                                    else
                                    {
                                        MuseLog.LogError("[Error] The NestSystem is not initialized.");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (hintLabel != null)
                        hintLabel.guiText.text = string.Empty;
                }

            }
            else
            {
                GameObject temp = GameObject.Find("AnimalHintText");
                HintLabel hintLabel = temp.GetComponentInChildren(typeof(HintLabel)) as HintLabel;
                if (hintLabel != null)
                    hintLabel.guiText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Finds this object's ready and wither times in NestSystem's remaining-time strings; if no
    /// entry matches, both stay at 1000 and no care is sent.
    /// </summary>
    private void CareOnNestItem(int objId, int typeId, int stage, bool isNeighborCare)
    {
        int readyTime = 1000;
        int witherTime = 1000;
        foreach (string value in MuseSingleton<NestSystem>.Instance.PlantsRemainingTime)
        {
            Dictionary<string, int> Temp = NestMenu.Instance.ItemNameParser(value);
            if (objId == Temp[idIndex])
            {
                readyTime = Temp[readyTimeIndex];
                witherTime = Temp[witherTimeIndex];
                MuseLog.Log("[Info] Care on item ID:" + objId.ToString());
                break;
            }
        }

        if (isNeighborCare)
        {
            // Neighbour care ignores the ready time and tends the animal regardless of timing.
            readyTime = 0;
        }

        // Care is sent only when the animal is ready, the stage is not -1 and the wither time is
        // above -2.
        if (readyTime == 0 && stage != -1 && witherTime > -2)
        {
            if (MuseSingleton<NestSystem>.Instance.IsInitialized)
            {
                NestMenu.Instance.ShowTendEffect();
                MuseSingleton<NestSystem>.Instance.CareItems(objId, isNeighborCare);
            }
        }
    }

    /// <summary>
    /// Colours and shows or hides the first "_Outline" child. If there is none, the same search is
    /// repeated among the parent's children. When checkWithered is true, other children except
    /// "Ready" are tinted when the object's id is listed as withered; the callers here pass false.
    /// </summary>
    private void ShowOutlineGlow(GameObject in_gameObj, string in_objInfo, Color in_glowColor, bool show, bool checkWithered)
    {
        if (in_gameObj.transform.childCount > 0)
        {
            bool isFound = false;
            int childCount = in_gameObj.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                if (in_gameObj.transform.GetChild(i).name.Contains("_Outline"))
                {
                    Transform outline = in_gameObj.transform.GetChild(i);
                    Renderer outlineRenderer = FindRendererInChild(outline.gameObject);
                    outlineRenderer.material.SetColor(outlineColorProp, in_glowColor);
                    outlineRenderer.enabled = show;
                    isFound = true;
                    // The loop stops at the outline, so children after it are not checked for
                    // withering.
                    break;
                }
                else if (!in_gameObj.transform.GetChild(i).name.Contains("Ready"))
                {
                    if (checkWithered)
                    {
                        int id = -1;
                        NestMenu.Instance.ItemNameParser(in_gameObj.name).TryGetValue("_id:", out id);
                        if (MuseSingleton<NestSystem>.Instance.WitheredItemIds.Contains(id))
                        {
                            Renderer witherRenderer = FindRendererInChild(in_gameObj.transform.GetChild(i).gameObject);
                            if (witherRenderer != null)
                                witherRenderer.material.SetColor(witherColorProp, witherColor);
                        }
                    }
                }
            }
            if (!isFound)
            {
                GameObject tempParent = in_gameObj.transform.parent.gameObject;
                if (tempParent != null)
                {
                    childCount = tempParent.transform.childCount;
                    for (int i = 0; i < childCount; i++)
                    {
                        if (tempParent.transform.GetChild(i).name.Contains("_Outline"))
                        {
                            Transform outline = tempParent.transform.GetChild(i);
                            Renderer outlineRenderer = FindRendererInChild(outline.gameObject);
                            outlineRenderer.material.SetColor(outlineColorProp, in_glowColor);
                            outlineRenderer.enabled = show;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            MuseLog.LogError("[Error] Unable to find the outline object in " + in_gameObj.name);
        }
    }

    /// <summary>
    /// Returns the object's own renderer, else searches depth-first through the children and
    /// returns the first renderer found, or null.
    /// </summary>
    private Renderer FindRendererInChild(GameObject in_gameObj)
    {
        Renderer retRenderer = null;
        if (in_gameObj.renderer != null)
            return in_gameObj.renderer;
        if (in_gameObj.transform.childCount > 0)
        {
            for (int j = 0; j < in_gameObj.transform.childCount; j++)
            {
                Transform child = in_gameObj.transform.GetChild(j);
                try
                {
                    retRenderer = child.renderer;
                }
                catch (Exception e)
                {
                    MuseLog.Log("[Info] Unable to find the renderer in: " + child.name);
                    MuseLog.Log("Exception: " + e.Message);
                }
                if (retRenderer == null)
                {
                    // Each descent into a child without a renderer raises the shared counter, and
                    // finding a renderer directly on a child resets it. The loop at this level
                    // stops once the counter passes 5.
                    ++stackCounter;
                    retRenderer = FindRendererInChild(child.gameObject);
                    if (retRenderer != null)
                        break;
                }
                else
                {
                    stackCounter = 0;
                    break;
                }
                // escape the recursive call
                if (stackCounter > 5)
                    break;
            }
        }
        return retRenderer;
    }
}
