/*
 * Models creature conditions. A CreavureCondition asset supplies a CreavureData block, and each
 * CreavureState wraps one condition with an on/off flag and an optional countdown that switches it
 * off. Every change to the flag is reported to the owning CreavureStateManager, which then
 * recombines the data of all active states.
 */
using System;
using UnityEngine;

[Serializable]
public class CreavureCondition : ScriptableObject {
	protected CreavureData __data;

	public CreavureData data {
		get { return __data; }
	}
	
	protected virtual void OnEnable() {
	}
}

[Serializable]
public class CreavureData: ICloneable {
	public bool environmentEffect;
	public bool waterEffect;

	public bool clearedByCheckpoint = true;

	public bool canRun;
	public float groundAFriction;
	public float groundDFriction;
	public float drag;
	
	public bool canJump;
	public float jumpHeight;
	public bool canAirMove;
	
	public bool canHang;
	public bool canClimb;
	public bool canPush;
	
	public bool isVisible;
	
	public bool inCheckpointZone;
	public bool inClimbZone;
	public bool inLedgeZone;
	public bool inVineZone;
	public bool inWallZone;
	public bool inSpikeZone;
	
	public bool canBite;
	public bool inBiteZone;

	public bool eForce;
	
	public bool washable;

	/// <summary>
	/// Every field is a bool or a float, so the member-wise copy is fully independent of its
	/// source.
	/// </summary>
	public object Clone() {
		return this.MemberwiseClone();
	}
}

[Serializable]
public class CreavureState {
	[SerializeField]
	protected bool _active;
	[SerializeField]
	protected CreavureCondition _condition;

	protected bool timedDeactivation;
	protected float timeToDeactivate;
	
	[SerializeField]
	protected CreavureStateManager manager;
	
	public void SetTimedDeactivation(float time) {
		timedDeactivation = true;
		timeToDeactivate = time;
	}
	
	/// <summary>
	/// The manager calls this every frame. With a time of 0.5 and frames of 0.2, the countdown goes
	/// 0.3, 0.1, then -0.1, and the state switches off on the third frame.
	/// </summary>
	public void IncrementTimer(float time) {
		if (timedDeactivation) {
			timeToDeactivate -= time;
			if (timeToDeactivate < 0) {
				TimedDeactivation();
			}
		}
	}
	
	#region PROPERTIES
	
	public bool active {
		get {
			return _active;
		} set {
			// Every set notifies the manager, even when the value is unchanged. Turning a state on
			// cancels a countdown left from before; a timed activation starts its own after this.
			if (value) {
				timedDeactivation = false;
			}
			_active = value;
			OnStateChange();
		}
	}
	
	public string name {
		get {
			return _condition.name;
		}
	}
	
	public CreavureData data {
		get {
			return _condition.data;
		}
	}
	#endregion
	
	#region PRIVATE METHODS
	
	/// <summary>
	/// The flag is cleared here explicitly because the active setter cancels the countdown only
	/// when turning a state on.
	/// </summary>
	private void TimedDeactivation() {
		timeToDeactivate = 0.0f;
		active = false;
		timedDeactivation = false;
	}
	
	private void OnStateChange() {
		manager.OnStateChange();
	}
	
	#endregion
}
