/// <summary>
/// The game's difficulty settings.
/// </summary>
public enum Difficulty
{
	Easy,
	Medium,
	Hard
}
