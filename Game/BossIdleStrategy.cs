/*
 * Base idle state for bosses. Entering starts the "bossIdleTimeoutTimer" for the context's idle
 * wait, and exiting resets it. On each update after the timer finishes, it switches to whatever
 * the subclass's PickNextAction returns.
 */
using UnityEngine;

public abstract class BossIdleStrategy<ContextT> : BossLogicStrategy<ContextT> where ContextT : BossCharacterControl {
	protected BossIdleStrategy () {}

	
	protected abstract ILogicStrategy PickNextAction(ContextT context);
	
	public override void Enter (ContextT context) {
		base.Enter (context);
        context.timers["bossIdleTimeoutTimer"].Start(context.idleWaitTime);
	}
	
	public override void Exit (ContextT context) {
		base.Exit (context);
        context.timers["bossIdleTimeoutTimer"].Reset();
	}
	
	public override void Update (ContextT context) {
        if(context.timers["bossIdleTimeoutTimer"].Finished){
            context.SetLogicStrategy(PickNextAction(context), false, true);
		}
	}
}
