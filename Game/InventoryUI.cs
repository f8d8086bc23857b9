using UnityEngine;

/// <summary>
/// The burrow window: the bag (what the player has) and the shop (what can be bought), one shown at a time (its market
/// button opens the shop, the burrow button goes back to the bag), and the tab buttons picking the item type both list. It
/// stays shut while disabled (visiting a neighbour, a menu open).
/// </summary>
public class InventoryUI : WindowBase
{
	public BagBehavior bagControl;
	public BagBehavior shopControl;
	public UIWidget marketButton;

	private bool showShop;
	private bool enableUI = true;

	public override bool Show
	{
		get { return base.Show; }
		set
		{
			base.Show = value && enableUI;
			// Hiding the window hides both lists; showing it again shows the one picked.
			ShowList(bagControl, base.Show && !showShop);
			ShowList(shopControl, base.Show && showShop);
		}
	}

	public bool ShowShop
	{
		get { return showShop; }
		set
		{
			showShop = value;
			ShowList(bagControl, !value);
			ShowList(shopControl, value);
			foreach (BagTabBtn tab in GetComponentsInChildren<BagTabBtn>())
			{
				tab.Swith(value);
			}
		}
	}

	/// <summary>
	/// A list out of view is neither drawn nor clicked, but stays active so it can be made again while hidden.
	/// </summary>
	private static void ShowList(BagBehavior list, bool show)
	{
		UIRoot root = list.GetComponent<UIRoot>();
		root.enabled = show;
		root.guiCam.enabled = show;
	}

	public bool EnableUI
	{
		get { return enableUI; }
		set
		{
			enableUI = value;
			if (!value)
			{
				Show = false;
			}
		}
	}

	private void OnMouseButtonUpChild(UIWidget button)
	{
		if (button == marketButton)
		{
			ShowShop = true;
		}
	}

	/// <summary>
	/// Holds the tabs disabled while the lists are rebuilt.
	/// </summary>
	public void SetTabButton(bool disable)
	{
		foreach (BagTabBtn tab in GetComponentsInChildren<BagTabBtn>())
		{
			tab.state = disable ? ButtonState.Disable : ButtonState.Normal;
		}
	}

	/// <summary>
	/// The inventory changed: the bag's list is made again with the new counts.
	/// </summary>
	public void ChangeItemCount()
	{
		bagControl.MakeList(bagControl.currentType, MuseSingleton<InventorySystem>.Instance.GetItemList(bagControl.currentType));
	}
}
