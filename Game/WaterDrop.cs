/*
 * A water effect that, when DoEffect runs for a player, clears that player's washable effects and
 * widens its particle emission, until Reset restores the emitter settings saved in Start.
 */
using UnityEngine;

[RequireComponent(typeof( ParticleEmitter ))]
[RequireComponent(typeof( Rigidbody ))]
public class WaterDrop : InterEffect {
	[SerializeField]
	ParticleEmitter myEmitter;
	[SerializeField]
	Rigidbody myRigidbody;
	private float initialMinEnergy;
	private float initialMaxEnergy;

	public Rigidbody MyRigid {
		get {
			return myRigidbody;
		}
	}
	
	public override CState GetPlayerState ( ) {
		return CState.Null;
	}

	// Use this for initialization
	void Start ( ) {
		initialMinEnergy = myEmitter.minEnergy;
		initialMaxEnergy = myEmitter.maxEnergy;

	}
	
	public override void DoEffect (InterPlayer player) {
		CreavureStateManager manager = player.stateManager;
		manager.ClearWashableEffects();
		
		// Gives particles a fixed energy of 3 and random velocity (0.5, 1, 1); Reset puts back the
		// saved energies and zero random velocity.
		myEmitter.maxEnergy = 3.0f;
		myEmitter.minEnergy = 3.0f;
		myEmitter.rndVelocity = new Vector3(0.5f, 1, 1);
	}

	public void Reset ( ) {
		myEmitter.maxEnergy = initialMaxEnergy;
		myEmitter.minEnergy = initialMinEnergy;
		myEmitter.rndVelocity = new Vector3(0, 0, 0);
	}
}
