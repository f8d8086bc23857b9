using UnityEngine;

/// <summary>
/// A level as the multiplayer client lists it: the scene to load, its number, and whether a lobby may choose it.
/// </summary>
public class MuseLevel : ScriptableObject
{
	public string sceneName = string.Empty;
	public int levelNumber;
	public bool enabled = true;
}
