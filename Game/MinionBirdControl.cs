/*
 * Bird NPC whose hit strategy is the minion retreat; Awake subscribes to LevelManager's Respawned
 * event so each respawn also switches it there.
 */
using UnityEngine;
public class MinionBirdControl : BirdNPCControl
{
	public override INPCLogicStrategy hitStrategy
	{
		get{return MinionRetreatStrategy.Instance;}
	}
	
	public void PlayerRespawned()
	{
		this.logicStrategy = hitStrategy;
	}
	protected override void Awake()
	{
		base.Awake();
		
		LevelManager.Instance.Respawned += PlayerRespawned;
	}
	
	[SerializeField]
	public FalconCharacterControl falconElm;
}
