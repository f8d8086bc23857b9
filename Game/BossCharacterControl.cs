/*
 * Boss base class that draws a random idle duration between two inspector bounds and returns the
 * boss to its initial logic whenever the player respawns.
 */
using UnityEngine;

public abstract class BossCharacterControl : NuevoCharacterControl
{
    public float idleTimeLowerBound;
    public float idleTimeUpperBound;

    public float idleWaitTime
	{
		get { return Random.Range(idleTimeLowerBound, idleTimeUpperBound); }
	}

    protected override void Awake() 
	{
 		base.Awake();
        LevelManager.Instance.Respawned += PlayerRespawned;
   	}
	
	private void PlayerRespawned()
    {
		logicStrategy = initialLogic;
	}
}
