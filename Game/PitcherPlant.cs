using UnityEngine;

/// <summary>
/// A plant whose mesh blends between shapes: its clip's events pick the shape (SetBlendTarget) and
/// its clip animates alpha, the weight of that shape.
/// </summary>
public class PitcherPlant : MuseBehaviour {
	public float alpha;
	
	protected BlendTargetAnimator _blender;
	
	public virtual void SetBlendTarget(float val) {
		// Truncates, as the mushrooms do: 1.9 picks shape 1.
		_blender.SetTarget((int) val);
	}
	
	protected override void CollectDependencies() {
		base.CollectDependencies();
		if (_blender == null) {
			_blender = MuseGetComponent<BlendTargetAnimator>();
		}
	}
	
	protected void LateUpdate() {
		_blender.SetAlpha(alpha);
	}
}
