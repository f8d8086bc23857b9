using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// When the cutscene ends, sets every player's checkpoint and respawns them; with no checkpoint,
/// nothing happens.
/// </summary>
public class TeleportResponder : MonoBehaviour {
	
	public Checkpoint checkpoint;
	
	protected virtual void FMVDone()
	{
		if(checkpoint != null)
		{
			IList<InterPlayer> players = LevelManager.GetPlayers();
			foreach(InterPlayer player in players)
			{
				player.SetLastCheckpoint(checkpoint);
			}
			
			LevelManager.Instance.RespawnCharacters(false);
		}
	}
}
