using System.Collections.Generic;

/// <summary>
/// The collection window: on showing, its rows show the player's collectible sets in id order; rows left over are hidden.
/// </summary>
public class CollectionWnd : WindowBase
{
	public CollectionSet[] sets;

	public override bool Show
	{
		get { return base.Show; }
		set
		{
			if (value)
			{
				List<int> ids = new List<int>(MuseSingleton<InventorySystem>.Instance.collection.Keys);
				ids.Sort();
				for (int i = 0; i < sets.Length; i++)
				{
					sets[i].gameObject.SetActiveRecursively(i < ids.Count);
					if (i < ids.Count)
					{
						sets[i].SetCollection(MuseSingleton<InventorySystem>.Instance.collection[ids[i]]);
					}
				}
			}
			base.Show = value;
		}
	}
}
