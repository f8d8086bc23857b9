/*
 * Singleton strategy that blends Turn in to weight 1 on entry and out to 0 on exit; the empty
 * DoAnimation override suppresses the base per-frame behavior.
 */
using UnityEngine;

public class TurnAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoNPCControl
{
	protected TurnAnimationStrategy() {}
	public static readonly TurnAnimationStrategy<ContextT> Instance = new TurnAnimationStrategy<ContextT>();
	
	#region AnimationStrategy implementation
	public override void Enter (ContextT context)
	{
		context.animations.BlendAnimation(AnimType.Turn, 1f, 2f);
	}
	
	public override void Exit (ContextT context)
	{
		context.animations.BlendAnimation(AnimType.Turn, 0f, 2f);
	}
	public override void DoAnimation (ContextT context)
	{
	}
	#endregion
}
