/*
 * After the Glidey cutscene, unlocks Glidey, sends both players to a checkpoint as Rolly and
 * Glidey, and respawns them.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class MeetingGlideyResponder : MonoBehaviour {
	public Checkpoint spawnAt;
	public GameObject tutorialGraphics;
	
	public void FMVDone()
	{
		PrefsDB.SetCreavureUnlocked(Creavure.Glidey, true);
		// Assumes at least two players.
		IList<InterPlayer> players = LevelManager.GetPlayers();
		players[0].SetLastCheckpoint(spawnAt);
		players[1].SetLastCheckpoint(spawnAt);
		players[0].CurrentCreavure = Creavure.Rolly;
		players[1].CurrentCreavure = Creavure.Glidey;
		LevelManager.Instance.RespawnCharacters();
		
		if(tutorialGraphics != null) tutorialGraphics.SetActiveRecursively(true);
	}
}
