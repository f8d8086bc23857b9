/*
 * Falcon lightning attack. Entering locks the active player's current position as the target,
 * places the pre-lightning particles there and enables the charge effect. The summon signal runs a
 * coroutine that shows the bolt with a screen flash. The done signal restores the scan animation,
 * returns to initial logic and disables the charge.
 */
using UnityEngine;
using System.Collections;

public class LightningStrategy : FalconLogicStrategy {
	protected LightningStrategy () {
		AddAnimationSignal(AnimationSignalNames.FALCON_SUMMON, SummonLightning);
		AddAnimationSignal(AnimationSignalNames.FALCON_SUMMON_DONE, SummonLightningDone);
		
	}
	
	/// <summary>
	/// Near-white, half-transparent colour used for the fullscreen flash.
	/// </summary>
	public static Color lightningFlashColor = new Color(1.00f, 0.95f, 1.00f, 0.50f);
	public static readonly LightningStrategy Instance = new LightningStrategy();

	public override void Enter (FalconCharacterControl context) {
		base.Enter (context);
		context.animations.BlendAnimation(AnimType.FEScan, 0f, 3f);
        context.animations.RewindAnimation(AnimType.FELightningMissile);
        context.animations.BlendAnimation(AnimType.FELightningMissile, 1f, 3f);
        context.TargetPosition = LevelManager.Instance.ActivePlayer.cachedTransform.position;
        context.preLightning.gameObject.transform.position = context.TargetPosition;
		context.preLightning.emit = true;
        context.lightningCharge.enabled = true;
	}
	
	private void SummonLightning(NuevoCharacterControl baseContext, AnimationEvent ev) {
		FalconCharacterControl context = baseContext as FalconCharacterControl;
		Vector3 startPos = context.lightning.transform.position;
		Vector3 endPos = context.lightning.defaultTarget.position;
        Vector3 startAndEnd = context.TargetPosition;
        // Both ends keep their own x and y but take the target's z, so the bolt lies in the
        // target's depth plane.
        startPos.z = endPos.z = startAndEnd.z;
        context.StartCoroutine(PlayLightning(context, startPos, endPos));
	}
    private IEnumerator PlayLightning(FalconCharacterControl context, Vector3 start, Vector3 end) {
        context.preLightning.emit = false;
        context.lightning.transform.position = start;
        context.lightning.defaultTarget.position = end;
        context.lightning.gameObject.SetActiveRecursively(true);
        context.zap.Play();
        // Timings scale with Argument. With Argument 2, the flash fades in over 0.1 s and starts
        // fading out at 0.2 s over 0.3 s; the bolt is deactivated 2.0 s after the coroutine
        // starts.
        FullscreenFade.Instance.FadeTo(lightningFlashColor, context.Argument * 0.05f);
        yield return new WaitForSeconds(context.Argument * 0.1f);
        FullscreenFade.Instance.FadeFrom(lightningFlashColor, context.Argument * 0.15f);
        yield return new WaitForSeconds(context.Argument * 0.9f);
        context.lightning.gameObject.SetActiveRecursively(false);
    }
	
	private void SummonLightningDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
		FalconCharacterControl context = baseContext as FalconCharacterControl;
        context.animations.BlendAnimation(AnimType.FELightningMissile, 0f, 3f);
        context.animations.BlendAnimation(AnimType.FEScan, 1f, 3f);
        context.logicStrategy = context.initialLogic;
        context.lightningCharge.enabled = false;
    }
}
