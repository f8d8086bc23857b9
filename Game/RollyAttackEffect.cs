/*
 * Attack effect that switches one particle emitter's continuous emission on start and off on stop,
 * and ignores targets.
 */
using UnityEngine;

public class RollyAttackEffect : AttackEffect 
{ 
  	public ParticleEmitter emitter; 
	
    public override void StartEffects()
    {
		emitter.emit = true;
	}

    public override void StopEffects()
    {
		emitter.emit = false;
	}
	
	public override void AddTarget(InterObject target) {}
    public override void RemoveTarget(InterObject target) {}
}
