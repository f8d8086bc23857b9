/// <summary>
/// What an NPC's last move found: ground, air or a wall it clings to, an edge, or being blocked.
/// </summary>
[System.Flags]
public enum NpcMoveFlags
{
	None	= 0,
	Ground	= 1,
	Air		= 2,
	Cling	= 4,
	Edge	= 8,
	Blocked	= 16
}
