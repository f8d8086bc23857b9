/*
 * Keeps a hit NPC cowering for its cower time, then moves it to its post-cower strategy at full
 * emission. While cowering, emission intensity falls from 1 to 0 over the first half second of the
 * timer and rises back to 1 over the last two seconds. Exit re-activates the effector if there is
 * one.
 */
using UnityEngine;

public class CowerLogicStrategy<ContextT> : NonOperationalLogicStrategy<ContextT>
    where ContextT : NuevoNPCControl
{
    		public const string COWER_TIMER_NAME = "CowerTimer";
    
    protected CowerLogicStrategy()
    {
    }

	public static readonly CowerLogicStrategy<ContextT> Instance = new CowerLogicStrategy<ContextT>();
	
	public override void Enter(ContextT context)
	{
		context.animationStrategy = CowerAnimationStrategy<ContextT>.Instance;
		
		if(context.CowerTime > 0)
		context.timers[COWER_TIMER_NAME].Start(context.CowerTime);
	}
	
	public override void Exit(ContextT context)
	{
		if( context.effector != null )
			context.effector.Active = true;
	}
    
    
    public override void Update(ContextT context)
    {
	if(context.CowerTime > 0 && context.timers[COWER_TIMER_NAME].Finished)
	{	
		context.logicStrategy = context.postCowerStrategy;
		context.SetEmissionIntensity(1.0f);
	}
	else
	{
	
		//we clamp the elapsed and remaining timers between zero and one
		float elapsed = context.timers[COWER_TIMER_NAME].Elapsed;
		// For a 5 second cower at 0.25 s elapsed, this term is 1 - 0.5 = 0.5 and the remaining
		// term is clamp(1 - 4.75*0.5) = 0, giving 0.5.
		elapsed = MathLib.Clamp01(elapsed*2.0f);
		elapsed = 1.0f - elapsed;

		float remaining = context.timers[COWER_TIMER_NAME].Remaining;
		remaining = MathLib.Clamp01(1.0f - remaining*0.5f);
		
		
		//pick the larger one
		context.SetEmissionIntensity(MathLib.Max(elapsed,remaining));
		}
    }
}
