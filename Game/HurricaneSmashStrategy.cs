/*
 * Falcon wind attack driven by animation signals. Entering picks a random wind side and sets the
 * gust strength and throw power. The smash signal starts the gust and a timer lasting Argument,
 * and while that timer runs, each update pushes both players. The done signal fades the animation
 * and returns to the falcon's initial logic.
 */
using UnityEngine;

public class HurricaneSmashStrategy : FalconLogicStrategy {
    public const string FALCON_GUST_TIMER = "falconGustTimer";
	protected HurricaneSmashStrategy () {
		AddAnimationSignal(AnimationSignalNames.FALCON_SMASH, FalconSmash);
		AddAnimationSignal(AnimationSignalNames.FALCON_SMASH_DONE, FalconSmashDone);
	}
	
	public static readonly HurricaneSmashStrategy Instance = new HurricaneSmashStrategy();
	
	public override void Enter (FalconCharacterControl context) {
		base.Enter (context);
        context.animations.RewindAnimation(AnimType.FEHurricaneSmash);
        context.animations.BlendAnimation(AnimType.FEHurricaneSmash, 1f, 3f);
        // This is 1 or -1 with equal chance, and both the gust's z strength and the throw's x
        // component take its sign. For example, HurricaneForce 2 with direction -1 gives gust (0,
        // 0, -40) and throw power (-2, 1).
        context.WindDirection = Random.value > 0.5 ? 1 : -1;
        context.windGust.gustStrength = new Vector3(0, 0, context.WindDirection * context.HurricaneForce * 20);
        context.ThrowPower = new Vector2(context.WindDirection, 0.5f) * context.HurricaneForce;

        context.hurricane.Play();
	}
	public override void Update (FalconCharacterControl context) {
		base.Update (context);
        if(context.timers[FALCON_GUST_TIMER].Running) {
            PlayerCharacterControl controlA = LevelManager.Instance.ActivePlayer.CurrentControl;
            PlayerCharacterControl controlB = LevelManager.Instance.InactivePlayer.CurrentControl;

            if(!controlA.InState(MState.Grounded | MState.Vine | MState.Bite)) {
                controlA.Throw(context.ThrowPower);
            }
            if(controlA.InState(MState.Vine)) {
                // A player on a vine is swung with strength equal to the direction times the throw
                // power's squared length; for example, (-2, 1) with direction -1 gives -5.
                controlA.activeVine.Swing(context.WindDirection * context.ThrowPower.sqrMagnitude, controlA.activeVineContext, true);
            }
            if(!controlB.InState(MState.Grounded | MState.Vine | MState.Bite)) {
                controlB.Throw(context.ThrowPower);
            }
            if(controlB.InState(MState.Vine)) {
                controlB.activeVine.Swing(context.WindDirection * context.ThrowPower.sqrMagnitude, controlB.activeVineContext, true);
            }
        }
	}
	
	private void FalconSmash(NuevoCharacterControl baseContext, AnimationEvent ev) {
		FalconCharacterControl context = baseContext as FalconCharacterControl;
        // Turns the gust component on if it was off, so StartGust acts on an enabled component.
        if(!context.windGust.enabled) {
            context.windGust.enabled = true;
        }
        context.windGust.StartGust(context.Argument);
        context.timers[FALCON_GUST_TIMER].Start(context.Argument);
	}
	
	private void FalconSmashDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
		FalconCharacterControl context = baseContext as FalconCharacterControl;
        context.animations.BlendAnimation(AnimType.FEHurricaneSmash, 0f, 3f);
        context.logicStrategy = context.initialLogic;
	}
}
