/*
 * A category tab for the inventory that, when clicked, rebuilds both the bag and the shop strips
 * for its itemType. It carries four groups of parts: burrow and market sets of images, and burrow
 * and market sets of text. Swith shows one set and hides the other, and the state setter keeps
 * every part in the button's state.
 */
using UnityEngine;
using System.Collections;

public class BagTabBtn : UIButton {

    public string itemType;
    [SerializeField]
    protected UIButtonPart[] burrowParts;
    [SerializeField]
    protected UIButtonPart[] marketParts;
    
    [SerializeField]
    protected UIButtonPart[] burrowText;
    [SerializeField]
    protected UIButtonPart[] marketText;
    
    /// <summary>
    /// Gets or sets the state of the button
    /// </summary>
    public override ButtonState state
    {
        set
        {
            // Every part in all four groups takes the new state, whether it is currently shown or
            // hidden.
            base.state = value;
            foreach (UIButtonPart part in burrowParts) {
                part.state = state;
            }
            foreach (UIButtonPart part in marketParts) {
                part.state = state;
            }

            foreach (UIButtonPart part in burrowText) {
                part.state = state;
            }
            foreach (UIButtonPart part in marketText) {
                part.state = state;
            }
        }
        
        get
        {
            return base.state;
        }
    }

    /// <summary>
    /// Sets the image.
    /// </summary>
    /// <param name='showShop'>
    /// Show shop.
    /// </param>
    public void Swith(bool showShop) {
        foreach (UIButtonPart part in burrowParts) {
            part.gameObject.active = !showShop;
            part.gameObject.SetActiveRecursively(!showShop);
            part.state = state;
        }
        foreach (UIButtonPart part in marketParts) {
            part.gameObject.active = showShop;
            part.gameObject.SetActiveRecursively(showShop);
            part.state = state;
        }
        
        // Only the text set being shown is told to lay itself out, with each part's Root passed
        // along.
        foreach (UIButtonPart part in burrowText) {
            part.gameObject.active = !showShop;
            part.gameObject.SetActiveRecursively(!showShop);
            if (!showShop) {
                part.BroadcastMessage("OnLayoutChanged", part.Root);
            }
            part.state = state;
        }
        foreach (UIButtonPart part in marketText) {
            part.gameObject.active = showShop;
            part.gameObject.SetActiveRecursively(showShop);
            if (showShop) {
                part.BroadcastMessage("OnLayoutChanged", part.Root);
            }
            part.state = state;
        }
    }

	/// <summary>
	/// Called by Unity when Mono is being initialized
	/// </summary>
	protected override void Start ()
	{
        base.Start();
    }
	
	/// <summary>
	/// Trigger when click
	/// </summary>
	protected override void OnClick ()
	{
        base.OnClick();

        // A disabled tab ignores clicks. Any item being dragged is cancelled first; then the bag
        // is rebuilt from GetItemList and the shop from GetStoreItemList for this tab's itemType.
        if (state == ButtonState.Disable) {
            return;
        }

        if (NestMenu.Instance.dragItem != null) {
            NestMenu.Instance.CancelDrag();
        }
        InventoryUI ui = NestMenu.Instance.inventoryUI;
        Hashtable itemList = MuseSingleton<InventorySystem>.Instance.
            GetItemList(itemType);
        ui.bagControl.MakeList(itemType, itemList);

        itemList = MuseSingleton<InventorySystem>.Instance.
            GetStoreItemList(itemType);
        ui.shopControl.MakeList(itemType, itemList);
    }
}
