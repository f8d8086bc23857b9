/// <summary>
/// Called once the players have respawned.
/// </summary>
public delegate void RespawnDelegate();
