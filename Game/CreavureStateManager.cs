/*
 * Combines the data of a player's active creature states into one CreavureData, starting from a
 * default condition. States report changes by setting a dirty flag. The combination is then
 * rebuilt lazily, either in LateUpdate or on the next read of currentState. Update advances each
 * state's countdown, and the public methods switch states by CState, either at once or after a
 * delay.
 */
using UnityEngine;

public class CreavureStateManager : MonoBehaviour {
	protected CreavureState[] _states;
	
	protected CreavureData _currentState = new CreavureData();
	
	protected CreavureCondition _defaultCondition;
	
	[SerializeField]
	protected InterPlayer _player;
	
	[SerializeField]
	private bool flagForRecalculation;
	
	
	#region PUBLIC METHODS
	
	private void CalculateState() {
		// Cloning leaves the default condition's data untouched. For active states, abilities are
		// ANDed, friction, drag and jump height are multiplied, and zone flags and eForce are
		// ORed. For example, a default jumpHeight of 1 with active states of 0.5 and 0.8 gives
		// 0.4. Any fields not listed keep their default values.
		_currentState = _defaultCondition.data.Clone() as CreavureData;
		for (int i = 0; i < _states.Length; i++) {
			var state = _states[i];
			if (state.active) {
				// A water state is skipped completely when the player's type is immune to water.
				if (state.data.waterEffect && _player.TypeData.immuneToWater) {
					continue;
				}
	
				_currentState.canRun &= state.data.canRun;
				_currentState.groundAFriction *= state.data.groundAFriction;
				_currentState.groundDFriction *= state.data.groundDFriction;
				_currentState.drag *= state.data.drag;
				
				_currentState.canJump &= state.data.canJump;
				_currentState.canAirMove &= state.data.canAirMove;
				_currentState.jumpHeight *= state.data.jumpHeight;
				
				_currentState.canHang &= state.data.canHang;
				_currentState.canClimb &= state.data.canClimb;
				_currentState.canPush &= state.data.canPush;
				_currentState.canBite &= state.data.canBite;
				_currentState.isVisible &= state.data.isVisible;
				
				_currentState.inCheckpointZone |= state.data.inCheckpointZone;
				_currentState.inClimbZone |= state.data.inClimbZone;
				_currentState.inLedgeZone |= state.data.inLedgeZone;
				_currentState.inVineZone |= state.data.inVineZone;
				_currentState.inBiteZone |= state.data.inBiteZone;
				_currentState.inWallZone |= state.data.inWallZone;
				_currentState.inSpikeZone |= state.data.inSpikeZone;
				
				_currentState.eForce |= state.data.eForce;
			}
		}
	}
	
	public void ClearEnvironmentEffects() {
		if (_states == null) {
			return;
		}
		for (int i = 0, len = _states.Length; i < len; i++) {
			if (_states[i].data.environmentEffect) {
				_states[i].active = false;
			}
		}
	}
	
	public void ClearCheckpointEffects() {
		for (int i = 0, len = _states.Length; i < len; i++) {
			var state = _states[i];
			if (state.data.clearedByCheckpoint) {
				// The switch-off is delayed by 0.1 s through the state's own countdown instead of
				// happening immediately.
				state.SetTimedDeactivation(0.1f);
			}
		}
		flagForRecalculation = true;
	}
	
	public void ClearWashableEffects() {
		for (int i = 0, len = _states.Length; i < len; i++) {
			if (_states[i].data.washable) {
				_states[i].SetTimedDeactivation(0.1f);
			}
		}
	}
	
	public bool IsStateActive(CState state) {
		return GetStateForCState(state).active;
	}
	
	public void ActivateState(CState state) {
		GetStateForCState(state).active = true;
		flagForRecalculation = true;
	}
	
	public void ActivateState(CState state, float time) {
		var s = GetStateForCState(state);
		// Setting active first cancels any old countdown, so the new time is the one that applies.
		s.active = true;
		s.SetTimedDeactivation(time);
		flagForRecalculation = true;
	}
	
	public void DeactivateState(CState state) {
		GetStateForCState(state).active = false;
		flagForRecalculation = true;
	}
	
	public void OnStateChange() {
		flagForRecalculation = true;
	}
	
	#endregion
	
	#region PRIVATE METHODS
	
	protected virtual void Awake() {
		CalculateState();
	}
	
	private void Update() {
		float dT = Time.deltaTime;
		for (int i = 0; i < _states.Length; i++) {
			_states[i].IncrementTimer(dT);
		}
	}
	
	private void LateUpdate() {
		CheckRecalculation();
	}
	
	private void CheckRecalculation() {
		if (flagForRecalculation) {
			CalculateState();
			flagForRecalculation = false;
		}
	}
	
	private CreavureState GetStateForCState(CState state) {
		// A CState value of 1 reads element 0. A value of 0, or one past the array length, throws.
		return _states[((int) state) - 1];
	}
	
	#endregion
	
	#region PROPERTIES
	
	public CreavureData currentState {
		get {
			// Recalculating here lets a caller see changes made earlier in the same frame, before
			// LateUpdate runs.
			CheckRecalculation();
			return _currentState;
		}
	}
	
	#endregion
}
