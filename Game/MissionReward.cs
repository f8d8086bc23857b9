/// <summary>
/// count of item itemTypeId given when a mission is completed; icon is the item's icon name.
/// </summary>
public class MissionReward
{
	public int count;
	public int itemTypeId;
	public string icon;
}
