using LitJson;
using UnityEngine;

/// <summary>
/// One icon of the bag or the shop. An item with a plant zone type is dragged into the nest: its nest object follows the
/// mouse, snaps to a fitting plant zone, and dropped there is used (bag) or bought (shop) for that zone; the placed object
/// takes the name the reply gives it (InventorySystem.itemIsPut). Any other item is used or bought by a click.
/// </summary>
public class ItemBehavior : UIButton
{
	public bool bagItem;
	public int index;
	public JsonData itemConfig;
	public JsonData itemPrice;
	public ShopItem shopInfo;

	private int count;
	private GameObject placed;
	private int placedZone;
	private string zoneKeyBefore;

	public int itemID
	{
		get { return (int)itemConfig["id"]; }
	}

	/// <summary>
	/// Shown by the icon's "Count" label.
	/// </summary>
	public int itemCount
	{
		get { return count; }
		set
		{
			count = value;
			foreach (UILabel label in GetComponentsInChildren<UILabel>())
			{
				if (label.name == "Count")
				{
					label.Text = value.ToString();
				}
			}
		}
	}

	public override void OnMouseButtonDown(int iButton)
	{
		base.OnMouseButtonDown(iButton);
		if (iButton != 0 || state != ButtonState.Press || NestMenu.Instance.dragObject != null)
		{
			return;
		}

		if (itemConfig.Contains("plantZoneType") && itemConfig["plantZoneType"] != null && itemConfig["asset"] != null)
		{
			MuseBundleStore.Instance.LoadObject("Nest", itemConfig["asset"].ToString(), new LoadCallback(StartDrag));
		}
		else
		{
			Use(-1);
		}
	}

	private void StartDrag(Object prefab)
	{
		GameObject obj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
		obj.name = "_itemId:" + itemID;
		NestMenu.Instance.dragObject = obj;
		NestMenu.Instance.dragItem = this;
		NestMenu.Instance.nestControl.EditMode = true;
	}

	public override void Update()
	{
		base.Update();
		NestMenu menu = NestMenu.Instance;
		if (menu.dragItem == this)
		{
			menu.DragItem();
			if (Input.GetMouseButtonUp(0))
			{
				Drop(menu);
			}
		}

		string zoneKey;
		if (placed != null && MuseSingleton<InventorySystem>.Instance.itemIsPut.TryGetValue(placedZone, out zoneKey) && zoneKey != zoneKeyBefore)
		{
			placed.name = zoneKey;
			placed = null;
		}
	}

	/// <summary>
	/// Over a plant zone the object stays there and the item is used or bought for it; anywhere else the drag is cancelled.
	/// </summary>
	private void Drop(NestMenu menu)
	{
		PlantZone zone = menu.dragObject.GetComponent<NestObjectType>().plantZone;
		if (zone == null)
		{
			menu.CancelDrag();
			return;
		}

		MuseSingleton<InventorySystem>.Instance.itemIsPut.TryGetValue(zone.id, out zoneKeyBefore);
		if (!Use(zone.id))
		{
			menu.CancelDrag();
			return;
		}

		placed = menu.dragObject;
		placedZone = zone.id;
		menu.dragObject = null;
		menu.dragItem = null;
		menu.nestControl.EditMode = false;
		PlantZone.itemIsDragging = false;
	}

	private bool Use(int plantZoneId)
	{
		if (bagItem)
		{
			MuseSingleton<InventorySystem>.Instance.SendUseItem(itemID, plantZoneId);
			return true;
		}
		return MuseSingleton<InventorySystem>.Instance.BuyItem(itemID, plantZoneId);
	}

	/// <summary>
	/// The drag was given up (its object is already gone): the icon is released.
	/// </summary>
	public void Cancel()
	{
		state = ButtonState.Normal;
	}
}
