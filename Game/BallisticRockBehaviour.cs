/*
 * A thrown rock that reports itself to any RockCatchTray it enters or leaves. When it is simulated
 * and collides with something outside layers 17 and 18, it knocks itself sideways. It destroys
 * itself once it falls below y = -20.
 */
using UnityEngine;

public class BallisticRockBehaviour : InterObject {
	public Stunner myStunner;
	
	public void RemoveFromLevel() {
		Rigidbody body = this.MuseGetComponent<Rigidbody>();

		// This is -1 or 1 with equal chance, so the rock gets a 20-unit push left or right along
		// x, added to its current velocity.
		float scaleFactor = (Random.value > 0.5 ? -1 : 1);
		body.velocity += new Vector3(20.0f * scaleFactor, 0, 0);
	}

	protected void LateUpdate() {
		if(cachedTransform.position.y < -20f) {
			Destroy(gameObject);
		}
	}
	
	protected override void Enter(InterObject inter) {
		RockCatchTray tray = inter as RockCatchTray;
		if(tray != null) {
			tray.RockEntered(this);
		}
	}
	
	protected override void Exit (InterObject inter) {
		RockCatchTray tray = inter as RockCatchTray;
		if(tray != null) {
			tray.RockLeft(this);
		}
	}
	
	protected void OnCollisionEnter(Collision collision) {
		int layer = collision.gameObject.layer;
		//only remove the rock if it hits a non-player object
		//and the rock actually is simulated
		if(layer != 17 && layer != 18 && !this.MuseGetComponent<Rigidbody>().isKinematic) {
			RemoveFromLevel();
		}
	}

    protected override void CollectDependencies() {
        base.CollectDependencies();
    }

	public void KillStunner() {
		myStunner.enabled = false;
	}
}
