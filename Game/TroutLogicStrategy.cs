/*
 * Base for trout attacks. Every physics step diverts to the sad state once the boss is finished,
 * and PickAction chooses the follow-up.
 */
using UnityEngine;

public abstract class TroutLogicStrategy : BossLogicStrategy<TroutCharacterControl> {
    protected TroutLogicStrategy () {}
	
	
	public override void Enter (TroutCharacterControl context) {
		base.Enter (context);
		
	}
	
	public override void FixedUpdate (TroutCharacterControl context) {
        if(context.BossFinished && context.logicStrategy != TroutSadStrategy.Instance) {
            context.logicStrategy = TroutSadStrategy.Instance;
        }
	}
	
	public virtual ILogicStrategy PickAction (TroutCharacterControl context) {
		if(context.BossFinished) {
		    return TroutSadStrategy.Instance;
		}
        // A new attack is rolled and set only when the current strategy already is the queued
        // NextAction; otherwise the pending NextAction is returned as is.
        if(context.logicStrategy == context.NextAction) {
            context.PickAttack();
            context.SetAction();
        }
        MuseLog.Log("Moving from " + context.logicStrategy + " to " + context.NextAction);
        return context.NextAction;
    }
}
