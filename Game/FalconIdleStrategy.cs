/*
 * Falcon idle state. The first entry plays a sonic caw and waits for that animation's length;
 * later entries play the scan animation and wait for the queued Delay. When the timer ends, the
 * queued attack is taken.
 */
using UnityEngine;

public class FalconIdleStrategy : BossIdleStrategy<FalconCharacterControl> {
	protected FalconIdleStrategy () {}

    public static readonly FalconIdleStrategy Instance = new FalconIdleStrategy();

	public override void Enter (FalconCharacterControl context) {
		base.Enter(context);
        if(context.announced) {
            context.animations.BlendAnimation(AnimType.FEScan, 1f, 3f);
            // Restarts the timer that base.Enter already started with idleWaitTime, so this wait
            // replaces it.
            context.timers["bossIdleTimeoutTimer"].Start(context.Delay);
        }
        else {
            context.animations.BlendAnimation(AnimType.FESonicCaw, 1f, 5f);
            context.timers["bossIdleTimeoutTimer"].Start(context.animations.GetAnimationLength(AnimType.FESonicCaw));
            context.announced = true;
            context.caw.Play();
        }
	}
	
	public override void Exit (FalconCharacterControl context) {
		base.Exit (context);
        context.animations.BlendAnimation(AnimType.FEScan, 0f, 3f);
	}
	
	/// <summary>
	/// Consumes NextAttack once: its type picks the attack strategy, and its argument and delay are
	/// copied onto the context before it is cleared. With nothing queued it returns null.
	/// </summary>
	protected override ILogicStrategy PickNextAction (FalconCharacterControl context) {
        ILogicStrategy ret = null;
        if(context.NextAttack != null) {
            ret = context.GetAttack(context.NextAttack.type);
            context.Argument = context.NextAttack.argument;
            context.Delay = context.NextAttack.delay;
            context.NextAttack = null;
        }
        return ret;
	}
}
