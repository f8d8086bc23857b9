/*
 * Falcon summon attack. Entering swaps the scan animation for summoning and plays the summon
 * sound. The spawn signal activates minions only while AllMinionsDefeated holds. The done signal
 * restores scanning and returns to initial logic only when all minions are defeated.
 */
using UnityEngine;

public class MinionStrategy : FalconLogicStrategy {
	protected MinionStrategy () {
		AddAnimationSignal(AnimationSignalNames.FALCON_SPAWN, SpawnMinions);
		AddAnimationSignal(AnimationSignalNames.FALCON_SPAWN_DONE, SpawnMinionsDone);
	}
	
	public static readonly MinionStrategy Instance = new MinionStrategy();

	public override void Enter (FalconCharacterControl context) {
		base.Enter (context);
        context.animations.BlendAnimation(AnimType.FEScan, 0f, 3f);
        context.animations.RewindAnimation(AnimType.FESummoning);
        context.animations.BlendAnimation(AnimType.FESummoning, 1f, 3f);
        context.summon.Play();
	}
	
    public override void Exit(FalconCharacterControl context) {
        context.animations.BlendAnimation(AnimType.FESummoning, 0f, 0f);
        base.Exit(context);
    }

	private void SpawnMinions(NuevoCharacterControl baseContext, AnimationEvent ev) {
		FalconCharacterControl context = baseContext as FalconCharacterControl;
        if(context.AllMinionsDefeated) {
            bool available = false;
            // Argument is used as a count and indexes minions directly, so it must not exceed the
            // minions array length. Each minion's EnableMinion result decides whether it is
            // activated; enabled minions restart their fly animation, target the active player and
            // switch to their chase logic.
            for(int i = 0; i < context.Argument; ++i) {
                available = context.EnableMinion(context.minions[i]);
                context.minions[i].gameObject.SetActiveRecursively(available);
                if(available) {
                    context.minions[i].animations.RewindAnimation(AnimType.Fly);
                    context.minions[i].animations.PlayAnimation(AnimType.Fly);
                    context.minions[i].TargetPlayer = LevelManager.Instance.ActivePlayer;
                    context.minions[i].logicStrategy = context.minions[i].chaseLogicStrategy;
                }
            }
        }
	}
	
	private void SpawnMinionsDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
		FalconCharacterControl context = baseContext as FalconCharacterControl;
        context.animations.BlendAnimation(AnimType.FESummoning, 0f, 3f);
        context.animations.BlendAnimation(AnimType.FEScan, 1f, 3f);
        // While AllMinionsDefeated is false, the logic strategy is left unchanged, so the falcon
        // remains in this state.
        if(context.AllMinionsDefeated) {
            context.logicStrategy = context.initialLogic;
        }
	}
}
