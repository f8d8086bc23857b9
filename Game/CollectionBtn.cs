/*
 * On click, calls InventorySystem.GetCollectible with true.
 */
using UnityEngine;

public class CollectionBtn : UIButton {

	protected override void OnClick () {
        base.OnClick();
        MuseSingleton<InventorySystem>.Instance.GetCollectible(true);
	}
}
