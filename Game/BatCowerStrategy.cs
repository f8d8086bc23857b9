/*
 * Bat cowering hides the bat: on entering, its mesh, hit box and effector are switched off, a
 * death poof is emitted and the constant smoke stops. On exit all three come back on. While the
 * cower time is positive, each update in the last particleEffectTime seconds of the cower timer
 * emits reform particles and re-enables the smoke before the base cower logic runs.
 */
using UnityEngine;

public class BatCowerStrategy : CowerLogicStrategy<BatNPCController>
{
    protected BatCowerStrategy()
    {
    }
	
	public static readonly BatCowerStrategy Instance = new BatCowerStrategy();
	
	public override void Enter(BatNPCController context)
	{
		MuseLog.Log("Bat Cower Strategy: Enter");
		
		base.Enter(context);
		DoDeathPoof(context);
	}
	
	public override void Exit(BatNPCController context)
	{
		base.Exit(context);
		
		context.skinnedMesh.enabled = true;
		context.hitBox.gameObject.active = true;
		context.effector.enabled = true;
		
		
	}
    
    
    public override void Update(BatNPCController context)
    {
	if(context.CowerTime > 0 && context.timers[COWER_TIMER_NAME].Remaining < context.particleEffectTime)
	{
		DoRespawnPoof(context);
	}
	
	base.Update(context);
    }
    
    private void DoDeathPoof(BatNPCController context)
    {
	    context.skinnedMesh.enabled = false;
	    context.hitBox.gameObject.active = false;
	    context.effector.enabled = false;
	
	    context.poof.Emit(context.poofEmission);
	    context.constantSmoke.enabled = false;
    }
    
    private void DoRespawnPoof(BatNPCController context)
    {
	    context.reform.Emit(context.reformEmission);
        context.constantSmoke.enabled = true;
    }
}
