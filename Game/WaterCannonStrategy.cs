/*
 * Trout water attack chained by animation signals. Entry plays the drink sequence, and drink-done
 * starts the first shot. Each fire signal launches a water projectile ballistically at the target,
 * and each shot-done either starts another shot or plays the reset animation. Stand-done hands
 * over to PickAction. currentWaterShotCount counts shots and is cleared on exit.
 */
using UnityEngine;

public class WaterCannonStrategy : TroutLogicStrategy {
	
	protected WaterCannonStrategy () {
        AddAnimationSignal(AnimationSignalNames.TROUT_DRINK_DONE, TroutDrinkDone);
        AddAnimationSignal(AnimationSignalNames.TROUT_WSHOT_FIRE, TroutShotFire);
        AddAnimationSignal(AnimationSignalNames.TROUT_WSHOT_DONE, TroutShotDone);
        AddAnimationSignal(AnimationSignalNames.TROUT_STAND_DONE, TroutStandDone);
		
	}
	
	public static readonly WaterCannonStrategy Instance = new WaterCannonStrategy();



	public override void Enter (TroutCharacterControl context) {
		
		base.Enter(context);
        context.numTimesPerformed.waterShoot++;
        // Uses the generic animation strategy; the drink and shot animations are started directly
        // through context.animations.
        context.animationStrategy = AnimationStrategy<TroutCharacterControl>.Instance;
        context.animations.RewindAnimation(AnimType.GTDrinkSequence);
        context.animations.PlayAnimation(AnimType.GTDrinkSequence);
        context.drink.Play();
	}

    public override void Exit(TroutCharacterControl context) {
        base.Exit(context);
        context.currentWaterShotCount = 0;
    }

    private void TroutDrinkDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
        TroutCharacterControl context = baseContext as TroutCharacterControl;
        DoShoot(context);
    }

    private void TroutShotFire(NuevoCharacterControl baseContext, AnimationEvent ev) {
        TroutCharacterControl context = baseContext as TroutCharacterControl;
        ThrowDescription wateryDescription = context.waterProjectile;
        GameObject wateryProjectile = wateryDescription.prefab;
        Transform spawnTransform = wateryProjectile.transform;
        Vector3 startPos = spawnTransform.position;
        // Unlike the rock throw, the template stays where it is and the new projectile gets no
        // parent; only its velocity is set.
        GameObject newProjectile = GameObject.Instantiate(wateryProjectile, startPos, spawnTransform.rotation) as GameObject;
        Vector3 targetPos;
        if(context.fixedTarget) {
            targetPos = context.attackOffset;
        }
        else {
            targetPos = LevelManager.Instance.ActivePlayer.cachedTransform.position;
            targetPos.y += 0.75f;
            targetPos += context.attackOffset;
        }
        Vector3 velocityResult = MathLib.CalculateBallisticVelocity(startPos, targetPos, wateryDescription.travelTime);
        Rigidbody rockRigidbody = newProjectile.GetComponent<Rigidbody>();
        rockRigidbody.velocity = velocityResult;
        context.spit.Play();
    }
    private void TroutShotDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
        TroutCharacterControl context = baseContext as TroutCharacterControl;

        // The count is raised before each shot animation. With waterShotCount 3, the shots at
        // counts 1 and 2 each chain another; after the third, the count of 3 meets the limit and
        // GTShootReset plays.
        if(context.currentWaterShotCount >= context.waterShotCount) {
            context.animations.PlayAnimation(AnimType.GTShootReset);
        }
        else {
            DoShoot(context);
        }
    }
    private void TroutStandDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
        TroutCharacterControl context = baseContext as TroutCharacterControl;
        context.SetLogicStrategy(PickAction(context), false, true);
    }
    /// <summary>
    /// This is the only place the count grows, so shots are counted when their animation starts,
    /// not when they fire.
    /// </summary>
    private void DoShoot(TroutCharacterControl context) {
        context.currentWaterShotCount++;
        context.animations.PlayAnimation(AnimType.GTWaterShoot);
    }
}
