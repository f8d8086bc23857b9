/*
 * NPC that starts in a waiting strategy, goes back to it after cowering, and attacks with
 * CamperAttackStrategy; its effector is switched off on Awake.
 */
using UnityEngine;

public class CamperControl : NuevoNPCControl {
	[SerializeField]
	public ActivationManager activation;
	[SerializeField]
	public float timeInAttack = 1f;
	
	public override INPCLogicStrategy attackStrategy {
		get {
			return CamperAttackStrategy<CamperControl>.Instance;
		}
	}
	
	public override ILogicStrategy postCowerStrategy {
		get {
			return waitStrategy;
		}
	}
	
	/// <summary>
	/// Virtual so that a subclass can return another wait state; initialLogic and postCowerStrategy
	/// both read through it.
	/// </summary>
	public virtual INPCLogicStrategy waitStrategy {
		get {
			return CamperWaitStrategy<CamperControl>.Instance;
		}
	}
	
	public override IMovementStrategy initialMovement {
		get {
			return IdleMovementStrategy<CamperControl>.Instance;
		}
	}

	public override ILogicStrategy initialLogic {
		get {
			return waitStrategy;
		}
	}
	
	protected override void Awake() {
		base.Awake();
		effector.Active = false;
	}
}
