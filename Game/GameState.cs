/*
 * Save state held in a static current instance: InitializeGame creates a fresh one and
 * LoadSaveGame replaces it from JSON. Essence calls are routed by type, Level essence to the
 * current LevelData, which exists only between StartLevel and EndLevel, and other types to the
 * game-wide GameData; ToSaveGame stamps the time and serializes with Jayrock.
 */
using System;
using Jayrock.Json.Conversion;
using UnityEngine;

public class GameState {
	
	static GameState currentState;
	public string gameName;
	public long lastPlayed;
	public Texture2D saveImage;
	
	public GameData currentGame;
	public LevelData currentLevel;
	
	public GameState ()
	{
		lastPlayed = System.DateTime.Now.Ticks;
		currentGame = new GameData ();
		
	}
	
	public static GameState Current { get { return currentState; } }
	
	public static void InitializeGame ()
	{
		currentState = new GameState ();
	}
	
	public void StartLevel (CreavuresLevel current, string variant)
	{
		currentLevel = new LevelData ();
		currentLevel.StartLevel (current, variant);
	}
	
	public void EndLevel ()
	{
		currentLevel = null;
	}
	
	public static void LoadSaveGame (string data)
	{
		currentState = LoadFromString (data);
	}
	
	
	public bool IsEssenceCollected (Essence e)
	{
		return (currentLevel != null && currentLevel.IsEssenceCollected (e)) || currentGame.IsEssenceCollected (e);
	}
	
	public int GetCollectedEssence (EssenceType et)
	{
		switch (et) {
		case EssenceType.Level:
			// Outside a level there is no level data, so Level essence counts as zero and new
			// Level essence is dropped.
			return currentLevel != null ? currentLevel.GetCollectedEssence (et) : 0;
		default:
			return currentGame.GetCollectedEssence (et);
		}
	}
	
	public void MarkEssenceCollected (Essence e)
	{
		if (e == null) {
			MuseLog.LogWarning ("Null essence object");
			return;
		}
		switch (e.type) {
		case EssenceType.Level:
			if (currentLevel != null) {
				currentLevel.MarkEssenceCollected (e);
			}
			break;
		default:
			currentGame.MarkEssenceCollected (e);
			break;
		}
	}
	
	public void SetCheckpoint (Checkpoint c)
	{
		// Needs a started level; with currentLevel null this throws.
		currentLevel.SetCheckpointId (c.checkpointId);
	}
	
	public static string GetLastCheckpoint ()
	{
		if (currentState != null && currentState.currentLevel != null) {
			return currentState.currentLevel.GetLastCheckpointId ();
		}
		return null;
	}

	public static GameState LoadFromString (string saveData)
	{
		try {
			GameState data = (GameState)JsonConvert.Import (typeof(GameState), saveData);
			return data;
		} catch (System.Exception e) {
			MuseLog.LogError ("Couldn't load state: " + e);
		}
			// Any import failure is logged and a fresh GameState is returned, so a failed load
			// still yields a usable empty state.
			return new GameState ();
		}
	
	public string ToSaveGame ()
	{
		lastPlayed = DateTime.Now.Ticks;
		return JsonConvert.ExportToString (this);
	}
}
