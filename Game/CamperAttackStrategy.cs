/*
 * Attack state for camper NPCs. Entering turns the effector on and fades in the attack animation.
 * Leaving turns the effector off, fades attack out and fades idle in. On each fixed update, a
 * grabber whose grab timer finished in that step throws the player it holds.
 */
using UnityEngine;

public class CamperAttackStrategy<ContextT> : CamperLogicStrategy<ContextT>
    where ContextT : CamperControl
{
    public const string CAMPER_ATTACK_TIMER = "camperAttackTimer";

    protected CamperAttackStrategy ()
    {
    }

	public static readonly CamperAttackStrategy<ContextT> Instance = new CamperAttackStrategy<ContextT>();
	
    public override void Enter(ContextT context)
    {
        base.Enter(context);        
        
	context.effector.Active = true;
        context.animations.BlendAnimation(AnimType.Attack, 1, 3);	
    }

    public override void Exit(ContextT context)
    {
        base.Exit ( context );
        
	context.effector.Active = false;
        
        context.animations.BlendAnimation(AnimType.Attack, 0, 3);   
	context.animations.BlendAnimation(AnimType.Idle, 1, 3);	
    }

    public override void FixedUpdate(ContextT context)
    {
        base.FixedUpdate(context);

        // A grabber throws the player it holds when its grab timer ends.
        GrabberNPCControl grabber = context as GrabberNPCControl;
        if(grabber != null && grabber.timers[GrabberNPCControl.GRAB_TIMER].FinishedThisFixedUpdate) { grabber.ThrowGrabbedPlayer(); }
    }
}
