/*
 * Trout idle state. On entry it selects the idle animation. While idle it switches to the sad
 * state once the boss is finished, and after the idle timer it moves to the context's NextAction.
 */
using UnityEngine;

public class TroutIdleStrategy : BossIdleStrategy<TroutCharacterControl> {
	
	protected TroutIdleStrategy () {}

    public static readonly TroutIdleStrategy Instance = new TroutIdleStrategy();
	
	public override void Enter (TroutCharacterControl context) {
		base.Enter (context);
        context.animationStrategy = TroutIdleAnimation.Instance;
	}
	
    public override void FixedUpdate(TroutCharacterControl context) {
        base.FixedUpdate(context);
        if(context.BossFinished && context.logicStrategy != TroutSadStrategy.Instance) {
            context.logicStrategy = TroutSadStrategy.Instance;
        }        
    }
    protected override ILogicStrategy PickNextAction(TroutCharacterControl context) {
		return context.NextAction;
	}
}
