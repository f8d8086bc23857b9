/*
 * Attack effect that fires its one-shot emitters once when started. While running, it emits single
 * particles from each continuous emitter at a rate set by that emitter's minimum emission.
 * Particle rotation follows the direction the effect faced at start.
 */
using UnityEngine;

public class OneShotAttackEffect : AttackEffect
{
    public ParticleEmitter[] emitters;
    public ParticleEmitter[] oneShotEmitters;

    private bool emit;
    private float[] emitTimers;
    private Transform[] emissionPoints;

    private float facing;

	public void Start()
	{
		emissionPoints = new Transform[emitters.Length];
		for (int i = 0; i < emitters.Length; i++)
		{
			emissionPoints[i] = emitters[i].transform;
		}
	}
	
    public override void StartEffects()
	{
        emit = true;
        for (int i = 0; i < oneShotEmitters.Length; i++)
        {
            oneShotEmitters[i].Emit();
        }
        // Timers are recreated on each start, so a restart carries no partial progress over.
        emitTimers = new float[emitters.Length];

        facing = transform.forward.z;
    }

    public override void StopEffects()
	{
        emit = false;
    }

    public override void AddTarget(InterObject t) { }
    public override void RemoveTarget(InterObject t) { }

    public void Update()
    {
        if (emit)
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                // At a minEmission of 20 the timer passes 1 after just over 0.05 s; one particle
                // is emitted, and resetting to 0 discards any excess.
                emitTimers[i] += Time.deltaTime * emitters[i].minEmission;
                if (emitTimers[i] > 1)
                {
                    // Rotation is 0 if the effect faced positive z at start, otherwise 180.
                    emitters[i].Emit(
                        emissionPoints[i].position,
                        emissionPoints[i].TransformDirection(emitters[i].localVelocity),
                        Random.Range(emitters[i].minSize, emitters[i].maxSize),
                        Random.Range(emitters[i].minEnergy, emitters[i].maxEnergy),
                        Color.white,
                        facing > 0 ? 0 : 180,
                        0);
                    emitTimers[i] = 0;
                }
            }
        }
    }
}
