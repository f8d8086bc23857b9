/*
 * Singleton strategy that picks a hit animation from the movement mode, stores it in
 * hitAnimationType, then rewinds and plays it so that each hit restarts it.
 */
using UnityEngine;

public class NPCHitAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoNPCControl
{
	protected NPCHitAnimationStrategy() {}
	public static readonly NPCHitAnimationStrategy<ContextT> Instance = new NPCHitAnimationStrategy<ContextT>();
	public override void Enter (ContextT context)
	{
		context.hitAnimationType = GetAnimType(context);
		context.animations.RewindAnimation(context.hitAnimationType);
		context.animations.PlayAnimation(context.hitAnimationType);
	}
	
	// HACK
	public AnimType GetAnimType(ContextT context)
	{
		// Walk or Idle gives SpaghettiWalkHit; any other mode, such as Climb, gives
		// SpaghettiClingHit.
		return (AnimType)(context.movement.Mode == MovementMode.Walk || context.movement.Mode == MovementMode.Idle ? AnimType.SpaghettiWalkHit : AnimType.SpaghettiClingHit);
	}
}
