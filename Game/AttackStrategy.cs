/*
 * Holds an NPC in place while its attack animation plays, then hands it to the attack recovery
 * strategy. Entering marks the target player's danger set and falls back to the initial logic if
 * there is no target. Leaving removes that mark. Chasing is switched off for the whole attack.
 */
using UnityEngine;

public class AttackStrategy<ContextT> : OperationalLogicStrategy<ContextT>
    where ContextT : NuevoNPCControl
{
    protected AttackStrategy()
    {
    }

	public static readonly AttackStrategy<ContextT> Instance = new AttackStrategy<ContextT>();
	
	public override void Enter(ContextT context)
	{
		base.Enter(context);
		
		if (context.TargetPlayer != null)
			context.TargetPlayer.AddToDangerSet(context as NuevoNPCControl);
    if (context.TargetPlayer == null)
    {
        context.logicStrategy = context.initialLogic;
    }
    else
    {
        // Attack should stop the npc where it is
        context.goal.AllowedMovement = MovementMode.Idle;
        context.SetAnimationStrategy(AttackAnimationStrategy<PatrolNPCControl>.Instance, false, true);
    }
	}
	
	public override void Exit(ContextT context)
	{
		base.Exit(context);
		
		// Exit removes the danger mark when a target is still set.
		if (context.TargetPlayer != null)
			context.TargetPlayer.RemoveFromDangerSet(context as NuevoNPCControl);
	}
	
	public override void Update(ContextT context)
	{
		base.Update(context);
		
		// Once less than 0.125 seconds of the attack clip remain, attack fades out and idle fades
		// in at rate 8, and then recovery takes over.
		if(context.animations.GetRemainingAnimationTime(AnimType.Attack) < .125f)
		{
			context.animations.BlendAnimation(AnimType.Attack, 0, 8);
			context.animations.BlendAnimation(AnimType.Idle, 1, 8);
			
			
			context.logicStrategy = context.attackRecoveryStrategy;
		}
	}

    /// <summary>
    /// Returning null keeps Think from moving the NPC into a chase during the attack.
    /// </summary>
    protected override LogicStrategy<ContextT> CheckChase(ContextT context)
    {
        // don't chase when attacking
        return null;
    }
}
