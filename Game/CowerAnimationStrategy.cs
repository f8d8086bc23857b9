/*
 * Singleton animation strategy that plays the Cower animation on entry, and on exit both stops and
 * rewinds it instead of only rewinding.
 */
using UnityEngine;

public class CowerAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoNPCControl
{
	protected CowerAnimationStrategy() {}
	public static readonly CowerAnimationStrategy<ContextT> Instance = new CowerAnimationStrategy<ContextT>();
	
	#region AnimationStrategy implementation
	public override void Enter (ContextT context)
	{
		context.animations.PlayAnimation(AnimType.Cower);
	}
	
	public override void Exit (ContextT context)
	{
		context.animations.StopAnimation(AnimType.Cower);
		context.animations.RewindAnimation(AnimType.Cower);
	}
	#endregion
	
}
