/// <summary>
/// How a mission icon moves: DOWN one slot as a new mission is added, RIGHT into the column, LEFT out of it.
/// </summary>
public enum MissionBtnMoveMode
{
	DOWN,
	RIGHT,
	LEFT
}
