/// <summary>
/// LevelManager subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_LevelManager : LevelManager {
    public WRAP_LevelManager() { }
}
