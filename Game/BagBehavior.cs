/*
 * Builds and scrolls one horizontal strip of item icons, used as the bag or, with bag false, as
 * the shop. MakeList rebuilds the strip from an item table: it reuses icon objects whose item id
 * is still wanted and destroys the rest, and it attaches icon art either at once or later through
 * OnLoadIcon when the Icons bundle finishes loading. The scroll offset lives in slidePos, which
 * DragBag keeps within [-canDragLength, 0] while it moves iconList by the same amount. Mouse drags
 * and the scroll buttons only set drag or SlideRight; Update then eases slidePos toward targetIdx
 * whole icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Globalization;

public class BagBehavior : MonoBehaviour {
    [SerializeField]
    protected float iconInitPos; // the location from iconList position
    [SerializeField]
    protected float iconWidth;   // each icon width
    [SerializeField]
    protected float slideSpeed;  // the speed of slide
    [SerializeField]
    protected int countPerWin;   // the item count per window
    [SerializeField]
    protected UIWidget iconList;
    [SerializeField]
    protected GameObject loadingIcon;
    [SerializeField]
    protected GameObject iconTemplate;
    [SerializeField]
    protected bool bag = true;
    private Dictionary<string, List<GameObject>> waitLoading = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Item objects whose art was requested while the Icons bundle was unloaded, keyed by icon
    /// name; OnLoadIcon drains one key per loaded object and then removes it.
    /// </summary>
    private Dictionary<string, List<GameObject>> waitIcons = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Index of the icon at the strip's left edge. Only Update refreshes it, and only while no drag
    /// is active, so during a drag it still holds the value from before the drag began.
    /// </summary>
    private int firstIdx;
    private string listType;
    private bool sliding = false;
    private bool slideRight = false;
    private float canDragLength; // the drag length
    private float slidePos;   // the slide distance from iconList position
    private bool isDrag = false;
    private int targetIdx;
    /// <summary>
    /// Entry count of the last table given to MakeList, counting entries later filtered out by
    /// inBag or inStore; the scroll range is derived from it.
    /// </summary>
    public int itemCount;

    /// <summary>
    /// Gets the icon list.
    /// </summary>
    /// <value>
    /// The icon list.
    /// </value>
    public UIWidget IconList {
        get { return iconList; }
    }

    /// <summary>
    /// Gets the type of the current.
    /// </summary>
    /// <value>
    /// The type of the current.
    /// </value>
    public string currentType {
        get { return listType; }
    }

    public bool isSliding {
        get { return sliding; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is drag.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is drag; otherwise, <c>false</c>.
    /// </value>
    public bool drag {
        set {
            isDrag = value;
            if (!isDrag) {
                // On release, snaps to a whole icon. idx is -slidePos / iconWidth, truncated by
                // cutting its invariant text at the decimal point; if that text does not parse,
                // TryParse leaves 0. If the strip ended left of where firstIdx had it, the next
                // icon is taken. Example: with iconWidth 0.2 and firstIdx 1, slidePos -0.5 gives
                // idx 2 and 0.5 - 0.2 > 0, so targetIdx is 3; slidePos -0.1 gives idx 0 and a
                // negative difference, so targetIdx is 0.
                int idx = firstIdx;
                string[] process = ((-slidePos / iconWidth).ToString(CultureInfo.InvariantCulture)).Split('.');
                int.TryParse(process[0], out idx);
                targetIdx = ((-slidePos - firstIdx * iconWidth) > 0) ? idx + 1 : idx;
            }
        }
        get { return isDrag; }
    }

    /// <summary>
    /// Sets a value indicating whether [slide to right].
    /// </summary>
    /// <value>
    /// <c>true</c> if [slide to right]; otherwise, <c>false</c>.
    /// </value>
    public bool SlideRight {
        set {
            // Only flags a one-icon step; Update applies it and clears sliding on its next frame
            // without a drag.
            sliding = true;
            slideRight = value;
        }
        get { return slideRight; }
    }

    public bool CanDragLeft {
        get { return (slidePos > -canDragLength); }
    }

    public bool CanDragRight {
        get { return (slidePos < 0); }
    }

    /// <summary>
    /// Makes the list.
    /// </summary>
    /// <param name='itemType'>
    /// Item type.
    /// </param>
    /// <param name='itemList'>
    /// Item list.
    /// </param>
    public void MakeList(string itemType, Hashtable itemList) {
        NestMenu.Instance.inventoryUI.SetTabButton(true);
        // Children already in the strip; those whose itemID is still wanted are reused and
        // recorded in owned, and the rest are destroyed after the loop.
        ItemBehavior[] exist = iconList.GetComponentsInChildren<ItemBehavior>();
        List<ItemBehavior> owned = new List<ItemBehavior>();

        List<int> sortedId = new List<int>();
        Dictionary<int, JsonData> id2Config = new Dictionary<int, JsonData>();
        if (itemList != null) {
            itemCount = itemList.Count;
            foreach (int key in itemList.Keys) {
                JsonData config = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(key);
                // Keeps only the items this strip may show, inBag for the bag and inStore for the
                // shop; ids are then sorted ascending, so strip order follows item id.
                if ((bag && (bool)config["inBag"]) ||
                    (!bag && (bool)config["inStore"])) {
                    sortedId.Add(key);
                    id2Config.Add(key, config);
                }
            }
            sortedId.Sort();

            for (int index = 0; index < sortedId.Count; index++) {
                int id = sortedId[index];
                JsonData config = id2Config[id];

                GameObject obj = null;
                foreach (ItemBehavior behavior in exist) {
                    if (behavior.itemID == id) {
                        obj = behavior.gameObject;
                        owned.Add(behavior);
                        break;
                    }
                }

                // A new item gets a fresh template. If the Icons bundle is not loaded, the object
                // waits in waitIcons under its icon name. Otherwise the bundle object, or
                // loadingIcon when the bundle lacks it, is copied at z -0.5.
                if (obj == null) {
                    obj = (GameObject)Object.Instantiate(iconTemplate, Vector3.zero, Quaternion.identity);
                    if (config["icon"] != null) {
                        string icon = (string)config["icon"];
                        IMuseBundle bundle = MuseBundleLoader.GetBundle("Icons");
                        if (!bundle.Loaded) {
                            MuseBundleStore.Instance.LoadObject("Icons", icon, new LoadCallback(OnLoadIcon));
                            if (!waitIcons.ContainsKey(icon)) {
                                waitIcons.Add(icon, new List<GameObject>());
                            }
                            waitIcons[icon].Add(obj);
                        } else {
                            Object iconObj = bundle.GetObject(icon);
                            if (iconObj == null) {
                                iconObj = loadingIcon;
                            }
                            GameObject template = (GameObject)Object.Instantiate(iconObj, new Vector3(0, 0, -0.5f), Quaternion.identity);
                            SetIcon(obj, template);
                        }
                    }
                }
                int leftCount = 0;
                ShopItem shopInfo = new ShopItem();
                // Table values differ by mode: an int count for the bag, a ShopItem for the shop.
                // In the shop the count is 1 only when canBuy is "OK", and a count of 0 disables
                // the item.
                if (bag) {
                    leftCount = (int)itemList[id];
                } else {
                    shopInfo = (ShopItem)itemList[id];
                    leftCount = (shopInfo.canBuy == "OK") ? 1 : 0;
                }
                SetItem(config, leftCount, index, obj, shopInfo);
            }
        }

        foreach (ItemBehavior left in exist) {
            if (owned.Contains(left)) {
                continue;
            }
            Destroy(left.gameObject);
            if (waitLoading.ContainsKey(left.name)) {
                waitLoading[left.name].Clear();
            }
        }

        listType = itemType;
        NestMenu.Instance.inventoryUI.SetTabButton(false);
        // Runs after the rebuild so canDragLength uses the new itemCount and the strip returns to
        // its start before the OnLayoutChanged broadcast lays out the children.
        ResetSlide();
        UIRoot root = GetComponent<UIRoot>();
        root.BroadcastMessage("OnLayoutChanged", root);
    }

    /// <summary>
    /// Sets up the item.
    /// </summary>
    /// <param name='config'>
    /// Config.
    /// </param>
    /// <param name='count'>
    /// Count.
    /// </param>
    private void SetItem(JsonData config, int count, int idx, GameObject itemObj, ShopItem shopInfo) {
        itemObj.transform.parent = iconList.transform;

        UIWidget widget = itemObj.GetComponent<UIWidget>();
        // Slot idx sits at iconInitPos + idx * iconWidth; with 0.05 and 0.2, slot 3 is at 0.65.
        widget.Position = new Vector2(iconInitPos + idx * iconWidth, 0);

        ItemBehavior behavior = itemObj.GetComponent<ItemBehavior>();
        behavior.bagItem = bag;
        behavior.itemConfig = config;
        behavior.index = idx;
        if (bag) {
            behavior.itemCount = count;
        } else {
            behavior.itemPrice = config["storePrice"];
        }

        behavior.state = (count > 0) ? ButtonState.Normal : ButtonState.Disable;
        behavior.shopInfo = shopInfo;
    }

    private void OnLoadIcon(Object itemIcon) {
        // Each item still waiting on this name gets its own copy of the loaded object; destroyed
        // items, which Unity compares equal to null, are skipped.
        foreach (GameObject obj in waitIcons[itemIcon.name]) {
            if (obj == null) {
                continue;
            }
            GameObject template = (GameObject)Object.Instantiate(itemIcon, new Vector3(0, 0, -0.5f), Quaternion.identity);
            SetIcon(obj, template);
        }
        waitIcons.Remove(itemIcon.name);
        UIRoot root = GetComponent<UIRoot>();
        root.BroadcastMessage("OnLayoutChanged", root);
    }

    /// <summary>
    /// The first argument is the item object and the second the icon instance, which is parented
    /// under the item's child widget named Icon; if there is no such child, the icon's parent is
    /// left unchanged.
    /// </summary>
    private void SetIcon(GameObject template, GameObject icon) {
        UIWidget[] exist = template.GetComponentsInChildren<UIWidget>();
        UIWidget tmpl = null;
        foreach (UIWidget widget in exist) {
            if (widget.name == "Icon") {
                tmpl = widget;
                break;
            }
        }
        if (tmpl != null) {
            icon.transform.parent = tmpl.transform;
        }
    }

    /// <summary>
    /// Resets the slide.
    /// </summary>
    private void ResetSlide() {
        // Example: iconWidth 0.2, itemCount 10 and countPerWin 4 give canDragLength 1.2.
        // Subtracting slidePos from iconList's x undoes the current scroll before slidePos is
        // zeroed.
        canDragLength = iconWidth * (itemCount - countPerWin);
        iconList.Position = new Vector2(iconList.Position.x - slidePos, iconList.Position.y);
        slidePos = 0;
        targetIdx = 0;
        firstIdx = 0;
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start() {
        ResetSlide();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update() {
        if (!drag) {
            if (sliding) {
                // A scroll button's press moves the snap target one icon back or on, within the
                // list's scroll range.
                targetIdx = (int)Mathf.Clamp(targetIdx + (slideRight ? -1 : 1), 0, itemCount - countPerWin);
                sliding = false;
            }
            // A positive move means the strip sits left of its rest position -targetIdx *
            // iconWidth and must shift right. Each frame moves at most slideSpeed * deltaTime and
            // never past the target: with speed 2 and deltaTime 0.02 the step is 0.04, or the
            // remaining distance if that is smaller.
            float move = -slidePos - targetIdx * iconWidth;
            if (Mathf.Abs(move) > 0) {
                if (move > 0) {
                    float toMove = Time.deltaTime * slideSpeed;
                    if (Mathf.Abs(toMove) > Mathf.Abs(move)) {
                        toMove = move;
                    }
                    DragBag(toMove);
                } else {
                    float toMove = -Time.deltaTime * slideSpeed;
                    if (Mathf.Abs(toMove) > Mathf.Abs(move)) {
                        toMove = move;
                    }
                    DragBag(toMove);
                }
            }

            string[] process = ((-slidePos / iconWidth).ToString(CultureInfo.InvariantCulture)).Split('.');
            int.TryParse(process[0], out firstIdx);
        }
    }

    /// <summary>
    /// Clamps the new offset to [-canDragLength, 0] and shifts iconList by the clamped amount, so
    /// list position and slidePos stay in step. Example: slidePos -0.1 and slide 0.3 would give
    /// 0.2, so slide becomes 0.1 and slidePos ends at 0.
    /// </summary>
    public void DragBag(float slide) {
        float slidePosTmp = slidePos + slide;
        if (slidePosTmp > 0) {
            slide = -slidePos;
        } else if (slidePosTmp < -canDragLength) {
            slide = -canDragLength - slidePos;
        }
        slidePos = slidePos + slide;

        iconList.Position = new Vector2(iconList.Position.x + slide, iconList.Position.y);
    }
}
