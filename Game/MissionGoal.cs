/// <summary>
/// One goal of a mission: do actionType on item itemTypeId (up to stage) quantity times; achieved counts the times done.
/// </summary>
public class MissionGoal
{
	public string nameText;
	public int achieved;
	public int itemTypeId;
	public int quantity;
	public string actionType;
	public int stage;
}
