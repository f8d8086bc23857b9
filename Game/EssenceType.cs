/// <summary>
/// Where an essence counts: Level essences are kept by the level's LevelData, the others by the game's GameData.
/// </summary>
public enum EssenceType
{
	Level,
	Game
}
