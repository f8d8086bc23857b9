/*
 * Drives a legacy Animation component by AnimType rather than clip name. Awake registers each
 * configured clip, wraps its state in an AnimationDescription indexed both by type and in a list,
 * then drops the configuration. Callers mostly set target weights, blend speeds and speeds; Update
 * then moves each weight toward its target at blendSpeed per second and ends auto-fades. For
 * unsupported types, queries return neutral values, most commands log a warning, and
 * SetAnimationSpeed and SetNormalizedAnimationProgress silently do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimationManager : MuseBehaviour {
	
	/// <summary>
	/// Normalized-time gap, a tenth of a cycle, within which SyncAnimations leaves the follower's
	/// time alone.
	/// </summary>
	private  const float SYNC_TOLERANCE = 0.1f;
	
	
	
	[SerializeField]
	protected CreavureAnimation[] animations;
	
	private  List<AnimationDescription> animationDescriptions;
	
	/// <summary>
	/// Indexed by the AnimType value cast to int and sized to the enum's element count; slots stay
	/// null for types with no clip, which is what Supports tests.
	/// </summary>
	private  AnimationDescription[] typeToDescription;
	
	
	
	public  bool Supports(AnimType animation)
	{
		// None never counts as supported, even if a clip was configured with it.
		return ( animation != AnimType.None && DescriptionForType ( animation ) != null );	
	}
	
	public  bool IsAnimationPlaying(AnimType type)
	{
		bool res = false;
		
		if ( Supports ( type ) ) {
			res = cachedAnimation.IsPlaying ( DescriptionForType ( type ).state.name );
		}
		
		return res;

	}
	
	public  float GetAnimationLength(AnimType type)
	{
		float res = 0.0f;
	
		if ( Supports ( type ) ) {
			res = DescriptionForType ( type ).state.length;
		}
		
		return res;
	}
	
	public  float GetAnimationSpeed(AnimType type)
	{
		float res = 0.0f;
		
		if ( Supports ( type ) ){
			res = DescriptionForType ( type ).state.speed;
		}
		return res;
	}
	
	public  void SetAnimationSpeed(AnimType type, float value)
	{
		if ( Supports ( type ) ) {
			DescriptionForType ( type ).state.speed = value;
		}	
	}
	
	public  WrapMode GetWrapModeForAnimation(AnimType type ){
		var retVal = WrapMode.Once;
		if ( Supports ( type ) ){
			retVal = DescriptionForType ( type ).state.clip.wrapMode;
		}
		
		return retVal;
	}
	
	public  float GetAnimationTime(AnimType type)
	{
		float res = 0.0f;
	
		if ( Supports ( type ) && IsAnimationPlaying ( type ) ){
			// Progress 0.25 on a 2-second clip gives 0.5 seconds; an animation that is not playing
			// gives 0.
			res = GetNormalizedAnimationProgress ( type ) * GetAnimationLength ( type );
		}
		
		return res;	
	}

	public  float GetRemainingAnimationTime(AnimType type)
	{
		float res = 0.0f;
		
		if ( Supports ( type ) && IsAnimationPlaying ( type ) ) {
			// For the same 2-second clip at 0.5 seconds this gives 1.5.
			res = GetAnimationLength ( type) - GetAnimationTime ( type );
		}
		return res;
	}
	
	public  float GetNormalizedAnimationProgress(AnimType type)
	{
		float res = 0.0f;

		if ( Supports ( type ) ) {
			AnimationDescription desc = DescriptionForType ( type );
			AnimationState animState = desc.state;
			
			res = animState.normalizedTime;
			//normalizedTime is between  [0,1] ignoring the speed value
			//since speed is usually 1, we have to override normalized time, to ignore speed values
			
			if ( animState.speed < 0 ){
				// A reversed clip at normalizedTime 0.3 reports progress 0.7.
				res = 1.0f - res;
			}
			
		}
		return res;
	}
	
	public  void SetNormalizedAnimationProgress(AnimType type, float value)
	{
		if ( Supports ( type ) ) {
			AnimationDescription desc = DescriptionForType ( type );
			
			AnimationState animState = desc.state;
			
			//value represents normalized normalizedTime of animState regardless of speed;
			//overriden again, since range will be 0-1 if speed is 1
			
			if ( animState.speed < 0 ) {
				// Setting progress 0.7 on a reversed clip stores normalizedTime 0.3, so the getter
				// returns the same 0.7.
				value = 1.0f - value;
			}
			animState.normalizedTime = value;
		}
	}

	public  void BlendAnimation(AnimType type, float targetWeight, float blendSpeed)
	{
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name +" has no associated animation of type " + type );
			return;
		}
		
		AnimationDescription desc = DescriptionForType(type);
		AnimationState animState = desc.state;
		
		// Blending cancels any auto-fade, so the new target weight is held instead of dropping to
		// zero once reached.
		desc.autoFade = false;
		
		// Speed goes back to the default on every call, undoing FreezeAnimation or sync scaling.
		animState.speed = desc.defaultSpeed;
		// Repeating a call with the same target weight only resets speed and auto-fade; layer
		// fading and enabling are skipped.
		if ( desc.targetWeight != targetWeight ) {
			//if animation has run its course, and weight == 0, then ramping up weights are only for starters
			//manually overriding weight, so that it can to increase from current value, otherwise it will play from zero regardless
			//current value for wrapping mode once is 1;
			if ( animState.weight == 0 && animState.clip.wrapMode == WrapMode.Once ) {
				// Update pins a zero-weight Once clip's target at zero, so this small nudge lets
				// the new ramp survive the next frame.
				animState.weight = 0.01f;	
			}
			
			// This fades every state on the layer, this one included; the target set just below
			// then overrides this state's entry, so only its siblings fade.
			KillTargetWeightsByLayer ( animState.layer, blendSpeed );
				
			desc.targetWeight = targetWeight;
			desc.blendSpeed = blendSpeed;
			
			animState.enabled = true;
		}
		
	}
	
	public  void FreezeAnimation(AnimType type)
	{
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + type );
			return;
		}
		
		AnimationDescription desc = DescriptionForType(type);
		// Weights and targets are untouched, so the frozen pose stays visible.
		desc.state.speed = 0.0f;
	}

	public  void KillAll(float speed)
	{
		// Only targets change; Update fades each weight at the given speed per second, and states
		// stay enabled.
		for (int i = 0, iMax = animationDescriptions.Count; i < iMax; i++) {
			AnimationDescription desc = DescriptionAtIndex(i);
			desc.targetWeight = 0.0f;
			desc.blendSpeed = speed;
		}
	}
	
	public  void KillAnimation(AnimType type, float blendSpeed)
	{
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name +  " has no associated animation of type " + type );
			return;
		}
		
		AnimationDescription desc = DescriptionForType(type);
		desc.targetWeight = 0.0f;
		desc.blendSpeed = blendSpeed;
	}
	
	public  void PlayAnimation ( AnimType type ) {
		PlayAnimation(type, 1.0f);
	}
	
	public  void PlayAnimation(AnimType type, float weight)
	{		
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + type );
			return;
		}
		
		AnimationDescription desc = DescriptionForType(type);
		AnimationState animState = desc.state;
		
		// Stopping the layer first cuts its rivals instantly and resets their time, then this
		// state is rewound and shown at the given weight with no blend.
		StopAnimationsByLayer ( animState.layer );
		RewindAnimation(type);
		
		animState.weight = weight;
		animState.enabled = true;
		
		desc.targetWeight = weight;
	}
	
	public  void RewindAnimation(AnimType type)
	{
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + type );
			return;
		}
		
		var animState = DescriptionForType(type).state;
		// Forward playback restarts at 0; reversed or zero speed restarts at 1.
		animState.normalizedTime = (animState.speed > 0f ? 0 : 1);
	}
	
	public  void SetAutoFade ( AnimType type ) {
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + type );
			return;
		}
		
		var desc = DescriptionForType ( type );
		// Update clears the target once the weight reaches it, so the animation fades out after
		// fading in.
		desc.autoFade = true;
	}
	
	public  void StopAnimation ( AnimType type ) {
		if ( !Supports ( type ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + type ); 
			return;
		}
		
		AnimationDescription desc = DescriptionForType(type);
		AnimationState animState = desc.state;
		
		// Unlike StopAnimationsByLayer and StopAll, playback time is left where it was.
		animState.weight = 0;
		animState.enabled = false;
		
		desc.targetWeight = 0;
		desc.autoFade = false;
	}
	
	public  void StopAnimationsByLayer( int layer ) {
		for ( int i = 0, iMax = NumAnimations; i < iMax; i++ ) {
			AnimationDescription desc = DescriptionAtIndex ( i );
			AnimationState animState = desc.state;
			if ( animState.layer == layer ) {
				animState.enabled = false;
				animState.weight = 0.0f;
				animState.time = 0.0f;
				desc.targetWeight = 0.0f;
			}			
		}
	}

	public  void SyncAnimations( AnimType fromType, AnimType toType, float targetWeight, float blendSpeed )
	{
		SyncAnimations (fromType, toType, targetWeight, blendSpeed, 1.0f);
	}

	public  void SyncAnimations( AnimType fromType, AnimType toType, float targetWeight, float blendSpeed, float factor )
	{
		if ( !Supports ( fromType ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + fromType );
			return;
		}
		
		if ( !Supports ( toType ) ) {
			MuseLog.LogWarning ( gameObject.name + " has no associated animation of type " + toType );
			return;
		}
		
		// With factor zero or below nothing below changes, though both types must still be
		// supported.
		AnimationDescription fromDesc = DescriptionForType(fromType);
		AnimationDescription toDesc = DescriptionForType(toType);
		
		//use t crossfade weights for animations that run in parallel (mirroring each other)
		if( factor > 0 )
		{
			//sync time lapsed per cycle, respecting direction along time axis
			
			float timeDiff = fromDesc.state.normalizedTime - toDesc.state.normalizedTime;
			// With from at 0.5 and to at 0.3, to moves forward by 5 * deltaTime * 0.2 each frame
			// until it is within the tolerance.
			if ( MathLib.Abs ( timeDiff ) > SYNC_TOLERANCE ) {
				toDesc.state.normalizedTime += 5f*Time.deltaTime*timeDiff;	
			}
			
			//invert layer animation weights
			fromDesc.targetWeight = factor * (1f - targetWeight);
			toDesc.targetWeight = factor * targetWeight;
			
			float invertedSpeedWeight = 1.0f - targetWeight;
			
			fromDesc.blendSpeed = blendSpeed;
			toDesc.blendSpeed = blendSpeed;
			
			
			//invert animations by weight for both animation to have same lengths
			//i.e. the shorter animation will play slower, while the longer animation will play faster
			//this will cause the mirroring animations to be synchronized in length and ends both at the exact time

			//syncWeight vs weight:
			//syncWeight	- weight used to sync dual animations for both to have the same time per circle
			//weight 		- weight used to blend multiple animations
			
			float syncWeight = toDesc.normalizedSpeed/(fromDesc.normalizedSpeed*invertedSpeedWeight + toDesc.normalizedSpeed*targetWeight);
			float counterWeight = fromDesc.normalizedSpeed/toDesc.normalizedSpeed;
			
			
			
			toDesc.state.speed = toDesc.defaultSpeed * syncWeight;
			fromDesc.state.speed = fromDesc.defaultSpeed * syncWeight * counterWeight;
			
			
			
			fromDesc.state.enabled = true;
			toDesc.state.enabled = true;
		}
		
		
	}
	
	
	/// <summary>
	/// Returns the type-indexed array itself, with null slots for unsupported types.
	/// </summary>
	public AnimationDescription[] Descriptions {
		get {
			return typeToDescription;	
		}
	}
	public  void StopAll()
	{
		// Like StopAnimationsByLayer, but across every layer: time, weight and target all go to
		// zero.
		for ( int i = 0, iMax = NumAnimations; i < iMax; i++ ) {
			AnimationDescription desc = DescriptionAtIndex ( i );
			AnimationState animState = desc.state;
			animState.time = 0.0f;
			animState.enabled = false;
			animState.weight = 0.0f;
			desc.targetWeight = 0.0f;
		}
	}
	
	protected override void Awake()
	{
		base.Awake ();

		// Duplicates are detected per clip object; the first occurrence is kept.
		HashSet<AnimationClip> clipSet = new HashSet<AnimationClip>();

		int numAnimations = animations.Length;
		
		animationDescriptions = new List<AnimationDescription> (numAnimations);
		
		typeToDescription = new AnimationDescription[MuseEnums.NumEnumElements<AnimType> ()];

		for ( int i = 0; i < numAnimations; i++ ) {
			if (animations != null && animations[i] != null ) {
				CreavureAnimation anim = animations[i];
				if ( clipSet.Contains ( anim.clip ) ){
					MuseLog.LogWarning ( "Clip " + anim.clip.name + " contained twice in CharacterAnimationManager. Skipping duplicate instance ...");
					continue;
				}
				// Here Supports tests whether an earlier entry already claimed this type, so the
				// first entry for a type wins.
				if ( Supports ( anim.type ) ) {
					MuseLog.LogError ( "Type " + anim.type + " already in anamation manager for " + gameObject.name );
					continue;
				}
			
				//cache
				clipSet.Add ( anim.clip );
			
				//initialize and cache animation
				animation.AddClip(anim.clip, anim.clip.name);
				// AddClip registers the clip under its own name, and indexing the Animation by
				// that name returns the state to configure.
				AnimationState state = animation[anim.clip.name];
				
				state.blendMode = anim.blendMode;
				state.layer = anim.layer;
				state.speed = anim.speed;
				// Starting at weight zero keeps every clip invisible until it is played or blended
				// in.
				state.weight = 0.0f;
			
				//initialize and cache animation description
				AnimationDescription desc = new AnimationDescription(anim.type, state);
				desc.defaultSpeed = anim.speed;
				// Seconds per cycle at the configured speed: a 2-second clip at speed 0.5 gives 4.
				desc.normalizedSpeed = state.length / anim.speed;
				desc.autoFade = anim.autoStop;
				typeToDescription[(int)anim.type] = desc;
				animationDescriptions.Add(desc);
			}
		}
		// After this the serialized configuration is no longer referenced; all state lives in the
		// descriptions.
		animations = null;
	}
	
	
	protected void Update()
	{
		for ( int i = 0, iMax = NumAnimations; i < iMax; i++ ) {
			AnimationDescription desc = DescriptionAtIndex ( i );
			
			// A Once clip whose weight reached zero is treated as finished and pinned at zero,
			// which is why BlendAnimation nudges the weight first.
			if ( desc.state.weight == 0.0f && desc.state.clip.wrapMode == WrapMode.Once ) {
				desc.targetWeight = 0.0f;
			}
			
			if ( desc.state.weight != desc.targetWeight ) {
				float weightDiff = desc.targetWeight - desc.state.weight;
			
				//......weight that will be changed for current frame
				float adaptableWeight = desc.blendSpeed * Time.deltaTime;
				
				// blendSpeed 4 at deltaTime 0.02 allows 0.08 per frame; a remaining gap of 0.05
				// snaps straight to the target without overshooting.
				if ( MathLib.Abs ( weightDiff ) > adaptableWeight ) {
					desc.state.weight += MathLib.Sign ( weightDiff ) * adaptableWeight;
				}
				else {
					desc.state.weight = desc.targetWeight;
				}
			}
			else if ( desc.autoFade ) {
				// Auto-fade fires only once the weight has settled on its target, then switches
				// itself off and lets the weight ramp down to zero.
				desc.targetWeight = 0.0f;
				desc.autoFade = false;
			}	
		}
	}
	
	/// <summary>
	/// Unlike StopAnimationsByLayer, this only sets targets, so the layer fades out over time
	/// instead of cutting off.
	/// </summary>
	private void KillTargetWeightsByLayer(int layer, float speed)
	{
		for ( int i = 0, iMax = NumAnimations; i < iMax; i++ ) {
			AnimationDescription desc = DescriptionAtIndex ( i );
			AnimationState animState = desc.state;
			if ( animState.layer == layer ) {

				desc.targetWeight = 0.0f;
				desc.blendSpeed = speed;
			}
		}
	}
	
	//Internal convenience

	private AnimationDescription DescriptionForType ( AnimType type )
	{
		return typeToDescription[(int)type];	
	}
	
	private AnimationDescription DescriptionAtIndex ( int idx )
	{
		return animationDescriptions[idx];	
	}
	
	//Private convenience
	
	//get number of animations in animation-list
	private int NumAnimations
	{
		get { return animationDescriptions.Count; }
	}
}
