/*
 * Singleton animation strategy that runs the base AnimationStrategy entry and then plays the Fly
 * animation; exit and per-frame behavior are inherited unchanged.
 */
using UnityEngine;
public class FlyAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoNPCControl
{
	protected FlyAnimationStrategy() {}
	public static readonly FlyAnimationStrategy<ContextT> Instance = new FlyAnimationStrategy<ContextT>();
	#region AnimationStrategy<ContextT> implementation
	public override void Enter (ContextT context)
	{
		base.Enter(context);
		context.animations.PlayAnimation(AnimType.Fly);
	}
	#endregion
}
