/// <summary>
/// The game's input actions. Drivers keep one button per action in an array indexed by the value,
/// so the values run from 0 without gaps.
/// </summary>
public class GameInput
{
	public enum Action
	{
		Jump,
		Special,
		Switch,
		Substitute,
		Pause,
		Up,
		Down,
		Left,
		Right,
		FlagIssue
	}
}
