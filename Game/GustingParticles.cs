/*
 * Applies a timed gust force to a particle animator.
 */
using UnityEngine;

public class GustingParticles : MonoBehaviour {
	
	[SerializeField]
	protected ParticleAnimator particles;
	
	private float time;
	
	[SerializeField]
	protected float randomness = 0.15f;
	
	[SerializeField]
	public Vector3 gustStrength =new Vector3(0.0f,0.0f,5.0f);
	
	public void StartGust(float duration)
	{
		time = duration;
		// Random force per axis is a fraction of the gust strength: the default (0,0,5) at 0.15
		// gives 0.75.
		float strength = gustStrength.magnitude * randomness;
		
		particles.rndForce = new Vector3(strength, strength, strength);
		particles.force = gustStrength;
		
		Invoke("EndGust", duration);
	}
	
	public void EndGust()
	{
		// Both forces are set to zero rather than restored to earlier values.
		particles.rndForce = Vector3.zero;
		particles.force = Vector3.zero;
	}
}
