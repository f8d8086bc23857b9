/*
 * Per-frame locomotion animation driver that lowers walk and run weight while turning and layers
 * turn animations on top, using whichever animations the rig supports.
 */
using UnityEngine;

public class WalkAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoNPCControl
{
	protected WalkAnimationStrategy() {}
	public static readonly WalkAnimationStrategy<ContextT> Instance = new WalkAnimationStrategy<ContextT>();
	public override void DoAnimation (ContextT context)
	{
		base.DoAnimation (context);
		// Turning splits the weight: turnPower 0.5 leaves locomotion at 0.5, and the turn
		// animations get the other 0.5.
		float turnPower = context.turning ? 0.5f : 0f;
		float animationScale = (1f - turnPower);
		bool hasWalkAnimation = context.animations.Supports(AnimType.Walk);
		bool hasRunAnimation = context.animations.Supports(AnimType.Run);
		// Speed is relative to walk speed; a velocity of 6 with walkSpeed 3 gives 2, which is
		// passed to SyncAnimations.
		float currentSpeed = context.velocity.magnitude/context.npcType.walkSpeed;
		
		if(hasRunAnimation && hasWalkAnimation)
		{
			context.animations.SyncAnimations(AnimType.Walk, AnimType.Run, currentSpeed, 3f, animationScale);
		}
		else if(hasRunAnimation)
		{
			context.animations.BlendAnimation(AnimType.Run, animationScale, 3f);
		}
		else if(hasWalkAnimation)
		{
			context.animations.BlendAnimation(AnimType.Walk, animationScale, 3f);
		}
		
		if(context.turning)
		{
			bool hasWalkTransitionAnimation = context.animations.Supports(AnimType.TurnWalk);
			bool hasRunTransitionAnimation = context.animations.Supports(AnimType.TurnRun);
			if(hasWalkTransitionAnimation && hasRunTransitionAnimation)
			{
				context.animations.SyncAnimations(AnimType.TurnWalk, AnimType.TurnRun, currentSpeed, 3f, turnPower);
			}
			else if(context.animations.Supports(AnimType.Turn))
			{
				context.animations.BlendAnimation(AnimType.Turn, turnPower, 3f);
			}
		}
	}
}
