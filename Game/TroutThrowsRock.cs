/*
 * Shared throw sequence for trout rock attacks, driven by three animation signals. Grab spawns a
 * projectile copy from the subclass's ThrowDescription and holds it. Throw detaches it and
 * launches it ballistically at the target. Done either stays for another throw or resets and
 * switches to the result of PickAction. Subclasses supply the description, the per-throw
 * bookkeeping and the reset.
 */
using UnityEngine;

public abstract class TroutThrowsRock : TroutLogicStrategy {

	protected TroutThrowsRock() {
		
	}
	
	
	protected void TroutGrabbedRock(NuevoCharacterControl baseContext, AnimationEvent ev) {
		
		TroutCharacterControl context = baseContext as TroutCharacterControl;
		
		// A grab is ignored while a projectile is still held, so a repeated signal does not spawn
		// a second copy.
		if(context.activeProjectile == null) {
			ThrowDescription description = GetDescription(context);
			// The copy takes the template's position, rotation and parent, so it appears where the
			// template sits.
			GameObject newProjectile = GameObject.Instantiate(description.prefab, description.prefab.transform.position, description.prefab.transform.rotation) as GameObject;
			newProjectile.transform.parent = description.prefab.transform.parent;
			newProjectile.transform.position = description.prefab.transform.position;
			context.activeProjectile = newProjectile;
            context.grab.Play();
		}
	}
	
	protected void TroutThrewRock(NuevoCharacterControl baseContext, AnimationEvent ev) {
		
		TroutCharacterControl context = baseContext as TroutCharacterControl;
		
		ThrowDescription description = GetDescription(context);
		
		if(context.activeProjectile == null) {
			MuseLog.LogError("activeProjectile is null");
		}

		Transform rockTransform = context.activeProjectile.transform;
		
		Vector3 startPos = rockTransform.position;
		
		Vector3 targetPos;
		// A fixed target uses attackOffset directly as the position; otherwise the aim point is
		// 0.75 above the active player's position, plus attackOffset.
		if(context.fixedTarget) {
			targetPos = context.attackOffset;
		}
		else {
			targetPos = LevelManager.Instance.ActivePlayer.cachedTransform.position;
			targetPos.y += 0.75f;
			targetPos += context.attackOffset;
		}
		
		Vector3 velocityResult = MathLib.CalculateBallisticVelocity(startPos, targetPos, description.travelTime);
		
		rockTransform.parent = null;
		
		Rigidbody rockRigidbody = rockTransform.GetComponent<Rigidbody>();
		rockRigidbody.isKinematic = false;
		rockRigidbody.useGravity = true;
		rockRigidbody.velocity = velocityResult;
		// Random spin between -25 and 25 on each axis.
		rockRigidbody.angularVelocity = new Vector3((Random.value - 0.5f) * 50, (Random.value - 0.5f) * 50, (Random.value - 0.5f) * 50);
		
		DidThrow(context);
        context.rockThrow.Play();
		
		// Clearing the held projectile lets the next grab signal spawn a new one.
		context.activeProjectile = null;
	}
	
	protected void TroutThrowDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
		TroutCharacterControl context = baseContext as TroutCharacterControl;
		
		if(ShouldThrowAgain(context)) {
		}
		else {
			Reset(context);
			context.SetLogicStrategy(PickAction(context), false, true);
		}
	}
	
	protected abstract void DidThrow(TroutCharacterControl context);
	
	protected virtual bool ShouldThrowAgain(TroutCharacterControl context) {
		return false;
	}
	
	protected abstract ThrowDescription GetDescription(TroutCharacterControl context);
	
	protected abstract void Reset(TroutCharacterControl context);
}
