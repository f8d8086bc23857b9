/*
 * Shared per-ContextT singleton animation strategy that plays the Attack animation on entry and
 * rewinds it on exit; the protected constructor keeps Instance the normal access path.
 */
using UnityEngine;
public class AttackAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoNPCControl
{
	protected AttackAnimationStrategy() {}
	public static readonly AttackAnimationStrategy<ContextT> Instance = new AttackAnimationStrategy<ContextT>();
	#region AnimationStrategy<ContextT> implementation
	public override void Enter (ContextT context)
	{
		context.animations.PlayAnimation(AnimType.Attack);
	}
	
	public override void Exit (ContextT context)
	{
		context.animations.RewindAnimation(AnimType.Attack);
	}
	#endregion
	
}
