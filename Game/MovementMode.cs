/// <summary>
/// The ways an NPC may move, combined as flags; Idle is none of them.
/// </summary>
[System.Flags]
public enum MovementMode
{
	Idle	= 0,
	Walk	= 1,
	Fly		= 2,
	Climb	= 4,
	Jump	= 8
}
