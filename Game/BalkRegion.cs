/*
 * When a player enters this region while its checkpoint is blocking, the player's current control
 * is told it has reached an object at the checkpoint.
 */
using UnityEngine;

public class BalkRegion : InterObject {

    public Checkpoint checkpoint;

	protected override void Enter (InterObject inter)
	{
        InterPlayer player = inter as InterPlayer;
        if (checkpoint.blocking && (player != null))
        {
        	player.CurrentControl.ObjectAtCheckpoint();
        }
	}
}
