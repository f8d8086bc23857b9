using UnityEngine;

/// <summary>
/// One collectible set's row: its name, an icon a set item with the count owned (the icon's "Count" label), and the turn-in
/// button, enabled once every item of the set is owned.
/// </summary>
public class CollectionSet : MonoBehaviour
{
	public UILabel nameLabel;
	public UIWidget[] icons;
	public TurnInBtn turnInButton;
	public int setId;

	public void SetCollection(CollectibleItem set)
	{
		setId = set.id;
		if (nameLabel != null)
		{
			nameLabel.Text = set.name;
		}
		for (int i = 0; i < icons.Length; i++)
		{
			bool used = i < set.itemSet.Count;
			icons[i].gameObject.SetActiveRecursively(used);
			if (!used)
				continue;
			foreach (UILabel label in icons[i].GetComponentsInChildren<UILabel>())
			{
				if (label.name == "Count")
				{
					label.Text = MuseSingleton<InventorySystem>.Instance.GetItemCount(set.itemSet[i]).ToString();
				}
			}
		}
		if (turnInButton != null)
		{
			turnInButton.state = set.exchangeable ? ButtonState.Normal : ButtonState.Disable;
		}
	}
}
