using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// GameState (JOBS G1): a new game, a level started, essences collected, a checkpoint, saved to JSON and loaded back
/// through the Jayrock replacement; a bad save string.
public class GameStateTests
{
	[Fact]
	public void NewGameSavedToJsonAndLoadedBack()
	{
		Engine.Reset();
		GameState.InitializeGame();
		GameState state = GameState.Current;
		state.StartLevel(new CreavuresLevel { sceneName = "w01lvl02" }, "night");
		Essence levelEssence = Essence.CreateNewEssence(EssenceType.Level, 5, "w01lvl02");
		state.MarkEssenceCollected(levelEssence);
		state.MarkEssenceCollected(levelEssence);
		state.MarkEssenceCollected(Essence.CreateNewEssence(EssenceType.Game, 2, "w01lvl02"));
		GameObject gate = new GameObject("Checkpoint");
		gate.active = false;
		Checkpoint checkpoint = gate.AddComponent<Checkpoint>();
		checkpoint.checkpointId = "w01lvl02_cp3";
		state.SetCheckpoint(checkpoint);

		GameState.LoadSaveGame(state.ToSaveGame());

		GameState loaded = GameState.Current;
		Assert.NotSame(state, loaded);
		Assert.Equal(state.lastPlayed, loaded.lastPlayed);
		Assert.Equal("night", loaded.currentLevel.dynamicId);
		Assert.Equal("w01lvl02_cp3", GameState.GetLastCheckpoint());
		Assert.Equal(5, loaded.GetCollectedEssence(EssenceType.Level));
		Assert.Equal(2, loaded.GetCollectedEssence(EssenceType.Game));
		Assert.True(loaded.IsEssenceCollected(levelEssence));
	}

	[Fact]
	public void BadSaveStringGivesAFreshGame()
	{
		List<string> errors = new List<string>();
		System.Action<LogType, string> seen = (type, text) => { if (type == LogType.Error) errors.Add(text); };
		Debug.LogWritten += seen;
		try
		{
			GameState.LoadSaveGame("{\"currentGame\": [");
		}
		finally
		{
			Debug.LogWritten -= seen;
		}
		Assert.StartsWith("Couldn't load state: ", Assert.Single(errors));
		Assert.Null(GameState.Current.currentLevel);
		Assert.Empty(GameState.Current.currentGame.collectedEssence);
		Assert.Null(GameState.GetLastCheckpoint());
	}
}
