using UnityEngine;

/// <summary>
/// The game's log, written to the engine's console.
/// </summary>
public static class MuseLog
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
