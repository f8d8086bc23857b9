/*
 * Patrolling spider that grabs players and draws a drop line. Grab parents the player's graphics
 * and controller to the spider, picks the grabbed strategy for the creature type, stuns the
 * player, starts the grab timer and plays Grab. Release reverses the parenting, clears the stun,
 * returns the player to falling and turns off the effector. Throw damages first, but only when the
 * player should take damage.
 */
using UnityEngine;

[MuseCopyable]
public class SpiderControl : PatrolNPCControl
{
	public const string GRAB_TIMER = "grabTimer";
	public const string RECOVERY_TIMER = "attackRecoveryTimer";
	[SerializeField] public ActivationManager	activation;
	public LineRenderer	dropLine;
	public float fallSpeed = 5f;
	public float riseSpeed = 2f;
	private Transform dropLineTransform;
	public InterPlayer grabbedPlayer {get;set;}
	public Vector3 startingPosition {get;set;}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Records the spider's placed position in Awake, before any strategy moves it.
		startingPosition = cachedTransform.position;
		dropLineTransform = dropLine.transform;
	}
	
	public void Grab(InterPlayer player, float time)
	{
		Debug.Log("Grab");
		PlayerCharacterControl playerControl = player.CurrentControl;
		grabbedPlayer = player;
		
		Transform playerCtrlTransform = playerControl.characterController.transform;
		Transform t = this.cachedTransform;
		
		playerControl.graphicsObject.parent = t;
		playerCtrlTransform.parent = t;
		
		// HACK
		if(player.CurrentCreavure == Creavure.Rolly)
		{
			// Rolly players get the grabbed strategy typed for RollyCharacterControl; every other
			// creature gets the PlayerCharacterControl version.
			playerControl.logicStrategy = GrabbedLogicStrategy<RollyCharacterControl>.Instance;
		}
		else
		{
			playerControl.logicStrategy = GrabbedLogicStrategy<PlayerCharacterControl>.Instance;
		}
		player.stateManager.ActivateState(CState.Stunned, time);
		timers[GRAB_TIMER].Start(time);
		
		animations.PlayAnimation(AnimType.Grab);
	}
	
	public void ReleaseGrabbedPlayer()
	{
		// Returns at once when nothing is held, which lets WasAttacked call it whether or not a
		// player is grabbed.
		if(grabbedPlayer == null) return;
		
		PlayerCharacterControl playerControl = grabbedPlayer.CurrentControl;

		playerControl.characterController.transform.parent = playerControl.graphicsObject.parent = null;
		playerControl.logicStrategy = playerControl.fallStrategy;// Free!
		grabbedPlayer.stateManager.DeactivateState(CState.Stunned);
		grabbedPlayer = null;
		timers[GRAB_TIMER].Reset();
		effector.Active = false;
	}
	
	public void ThrowGrabbedPlayer()
	{
		if(grabbedPlayer.CurrentControl.ShouldTakeDamage)
		{
			grabbedPlayer.ApplyDamage(effector.oneHitKill);
		}
		ReleaseGrabbedPlayer();
	}
	
	public void CreateDropLine()
	{
		dropLine.enabled = true;
		// Both points start at the line's transform, giving zero length. UpdateDropLine then moves
		// only the second point, so the line stretches from where it was created.
		dropLine.SetPosition(0, dropLineTransform.position);
		dropLine.SetPosition(1, dropLineTransform.position);
	}
	
	public void CutDropLine()
	{
		dropLine.enabled = false;
	}
	
	public void UpdateDropLine()
	{
		dropLine.SetPosition(1, dropLineTransform.position);
	}
	
	public override void WasAttacked(InterAttack attack)
	{
		base.WasAttacked(attack);
		ReleaseGrabbedPlayer();
	}
	
	#region Strategy Overrides
	public override ILogicStrategy initialLogic
	{
		get { return SpiderPatrolStrategy.Instance; }
	}
	
	public override INPCLogicStrategy attackStrategy
	{
		get { return SpiderAttackStrategy.Instance; }
	}
	
	public INPCLogicStrategy waitStrategy
	{
		get { return SpiderWaitStrategy.Instance; }
	}
	
	public override INPCLogicStrategy cowerStrategy
	{
		get	{ return SpiderCowerStrategy.Instance; }
	}
	public override ILogicStrategy postCowerStrategy
	{
		get { return initialLogic; }
	}
	#endregion
}
