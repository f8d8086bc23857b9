/*
 * Marks the trout boss as finished when any player object enters this trigger.
 */
using UnityEngine;

public class FinishBossTrigger : InterObject
{
	public TroutCharacterControl boss;
	
    protected override void Enter(InterObject obj)
    {
        var interPlayer = obj as InterPlayer;

		if (interPlayer != null) { 
            Debug.Log("Player entered");
			boss.BossFinished = true;
		}
   	}
}
