/*
 * Chase logic for an NPC. On entry it builds the allowed movement modes from what the NPC type can
 * do, adds the NPC to the target player's danger set, aims the goal at the player and starts a
 * speed-boost timer. Update keeps re-aiming at the player, Think falls back to initialLogic once
 * the limits fail, and reaching the goal or hitting the player switches to attackStrategy.
 */
using UnityEngine;

public class ChaseLogicStrategy<ContextT> : OperationalLogicStrategy<ContextT>
	where ContextT : NuevoNPCControl
{
	#region Singleton Creation
	protected ChaseLogicStrategy(){}
	public static readonly ChaseLogicStrategy<ContextT> Instance = new ChaseLogicStrategy<ContextT>();
	#endregion
	
	public const string	CHASELOGIC_TIMER = "chaselogictimer";
	public override void Enter (ContextT context)
	{
		// Starts from Idle and ORs in each supported mode; for example, a type that can walk and
		// jump ends with Idle, Walk and Jump.
		context.goal.AllowedMovement = MovementMode.Idle;
		
		if(context.npcType.CanMove(MovementMode.Fly)) { context.goal.AllowedMovement |= MovementMode.Fly; }
		if(context.npcType.CanMove(MovementMode.Walk)) { context.goal.AllowedMovement |= MovementMode.Walk; }
		if(context.npcType.CanMove(MovementMode.Climb)) { context.goal.AllowedMovement |= MovementMode.Climb; }
		if(context.npcType.CanMove(MovementMode.Jump)) { context.goal.AllowedMovement |= MovementMode.Jump; }
		
		context.TargetPlayer.AddToDangerSet(context);
		
		context.goal.Motion = context.TargetPlayer.transform.position;
		context.goal.Relative = false;
		(context.effector as Stunner).onHitPlayer = OnHit;
		
		context.timers[CHASELOGIC_TIMER].Start(context.speedBoostDuration);
		context.PlayChaseSound();
	}
	
	public override void Exit (ContextT context)
	{
		context.TargetPlayer.RemoveFromDangerSet(context);
		
		// The target is kept only when moving into attack or chase again, so those strategies can
		// still use it; any other next strategy clears it.
		if(context.nextStrategy != context.attackStrategy && context.nextStrategy != context.chaseLogicStrategy)
		{
			context.TargetPlayer = null;
		}

		context.timers[CHASELOGIC_TIMER].Reset();
		base.Exit(context);
	}
	
	public override void Update (ContextT context)
	{
		base.Update(context);
		
		// Head towards the player.
		// Apply a slight increment so they go after the center instead of
		// the lower abdominal
		Vector3 playerPos = context.TargetPlayer.transform.position;
		// Half the controller height sets the aim point; for example, a controller 2 units tall
		// raises the goal by 1 unit.
		playerPos.y+= context.TargetPlayer.characterController.height * 0.5f;
		context.goal.Motion = playerPos;
	}
	
	public override void Think (ContextT context)
	{
		UpdateAvoid(context);
		
		if(!CheckContinueChase(context))
		{
			GiveUp(context);
		}
	}
	
	public void OnHit(NuevoNPCControl stunner, Vector2 throwPower, PlayerCharacterControl hit)
	{
		ContextT cast = stunner as ContextT;
		if(cast != null)
		{
			GoalReached(cast);
		}
	}
	
	protected virtual bool CheckContinueChase(ContextT context)
	{
		bool keepChasing = true;
		
		// A chaseLimit of 0 turns off the distance test. Otherwise squared lengths are compared,
		// so a limit of 5 keeps chasing up to an sqrMagnitude of 25.
		if(context.chaseLimit != 0f)
		{
			Vector3 squared = context.position - context.TargetPlayer.transform.position;
			keepChasing = squared.sqrMagnitude <= (context.chaseLimit*context.chaseLimit);
		}
		
		keepChasing &= context.chaseLimitVolume == null || context.chaseLimitVolume.IsInteractingWith(context.TargetPlayer);
		
		return keepChasing;
	}

	public override float GetCurrentDetectRadiusSq(ContextT context)
	{
		return GetCurrentDetectRadius(context) * GetCurrentDetectRadius(context);
	}
	
	public override float GetMovementFactor (ContextT context)
	{
		// The boost applies only while the timer started in Enter runs; for example, a factor of 1
		// and a multiplier of 2 give 2 for speedBoostDuration seconds, then 1.
		return context.timers[CHASELOGIC_TIMER].Running ? context.chaseSpeedFactor * context.speedBoostMultiplier : context.chaseSpeedFactor;
	}

	protected override void GoalReached(ContextT context)
	{
		context.logicStrategy = context.attackStrategy;
	}

	protected override void Blocked (ContextT context)
	{
		// Just stand there.
	}
	
	protected virtual void GiveUp(ContextT context)
	{
		context.logicStrategy = context.initialLogic;
	}
}
