/*
 * A click passes this button's collection set id to the inventory system to turn the collection
 * in.
 */
using UnityEngine;

public class TurnInBtn : UIButton
{
	[SerializeField] private CollectionSet collectionSet;
	
	protected override void OnClick()
	{
		base.OnClick();
		MuseSingleton<InventorySystem>.Instance.TurnInCollection(collectionSet.setId);
	}
}
