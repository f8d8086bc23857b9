/*
 * Pairs an AnimType with its Unity AnimationState plus the blending bookkeeping a manager updates;
 * Enabled and Weight read straight from the state.
 */
using UnityEngine;

public class AnimationDescription{
	
	public AnimType animType;
	public AnimationState state;
	public float targetWeight;
	public float blendSpeed;
	public float defaultSpeed;
	public bool autoFade;
	public float normalizedSpeed;
	
	public AnimationDescription ( AnimType type, AnimationState state ) {
		this.animType = type;
		this.state = state;	
	}
	
	public bool Enabled {
		get {
			return state.enabled;
		}	
	}
	
	public float Weight {
		get {
			return state.weight;
		}	
	}
	
}
