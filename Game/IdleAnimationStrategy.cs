/// <summary>
/// Idle animation strategy. Works for both player and NPC character controls.
/// </summary>
public class IdleAnimationStrategy<ContextT> : AnimationStrategy<ContextT> where ContextT : NuevoCharacterControl
{
	/// <summary>
	/// The constraint is NuevoCharacterControl, so players can use this as well as NPCs.
	/// </summary>
	protected IdleAnimationStrategy() {}
	public static readonly IdleAnimationStrategy<ContextT> Instance = new IdleAnimationStrategy<ContextT>();
	#region AnimationStrategy<ContextT> implementation
	public override void Enter (ContextT context)
	{
		base.Enter(context);
		context.animations.PlayAnimation(AnimType.Idle);
	}
	
	public override void Exit (ContextT context)
	{
		base.Exit(context);
	}
	#endregion
}
