using UnityEngine;

/// <summary>
/// Short flinch on hit: disables the effector, plays the hit animation and sound, then moves to
/// cower or the initial logic.
/// </summary>
public class HitLogicStrategy<ContextT> : NonOperationalLogicStrategy<ContextT>
    where ContextT : NuevoNPCControl
{
    		public const string HIT_TIMER_NAME = "HitLogicTimer";
    
    protected HitLogicStrategy() : base()
    {
    }

	public static readonly HitLogicStrategy<ContextT> Instance = new HitLogicStrategy<ContextT>();
	
	public override void Enter(ContextT context)
	{
		
		if( context.effector != null)
			context.effector.Active = false;
		
		//get hit, determine if they have a hit animation
		//play it
		context.animationStrategy = NPCHitAnimationStrategy<ContextT>.Instance;
		
		// The flinch lasts 0.3 seconds before HitDone runs.
		context.timers[HIT_TIMER_NAME].Start(.3f);
		
		context.PlayHitSound();
	}
	
    public override void Update(ContextT context)
    {
	base.Update(context);
	
	if(context.timers[HIT_TIMER_NAME].Finished)
	{
		HitDone(context);
	}
    }
    
    private void HitDone(ContextT context)
    {
	    // Blends the hit animation out before the next strategy picks its own animation.
	    context.animations.BlendAnimation(context.hitAnimationType, 0, 4);
	
	    //if they have a cower animation, start that, if not, go back to what they were doing
	    if(context.animations.Supports(AnimType.Cower))
	    {
		// Only NPCs whose animations support Cower go through the cower state.
		context.logicStrategy = context.cowerStrategy;
	    }
	    else
	    {
		context.logicStrategy = context.initialLogic;
	    }
    }
}
