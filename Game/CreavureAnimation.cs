/*
 * Serialized, read-only settings for one character animation: the clip, its layer (stored as
 * animLayer, exposed as an int), AnimType, blend mode, a playback speed defaulting to 1, and
 * whether it fades out automatically after blending in.
 */
using UnityEngine;

public class CreavureAnimation : ScriptableObject {
	
	[SerializeField]
	private AnimationClip _clip;
	
	[SerializeField]
	private animLayer _layer;
	
	public int layer { get { return (int)_layer;} }
	
	[SerializeField]
	private AnimType _type;
	
	[SerializeField]
	private AnimationBlendMode _blendMode;

	[SerializeField]
	private float _speed = 1;

	[SerializeField]
	private bool _autostop;

	public AnimationClip clip { get { return _clip; } }
	public AnimType type { get { return _type; } }
	public AnimationBlendMode blendMode { get { return _blendMode; } }
	public float speed { get { return _speed; } }
	public bool autoStop { get { return _autostop; } }
}
