/*
 * Drives the particles' world velocity from a wind force every frame.
 */
using UnityEngine;

public class WindDisplay : MonoBehaviour {
	
	public InterForce windForce;
	public ParticleEmitter particles;
	
	private SphereCollider windSphere;
	
	private void Awake()
	{
		windSphere = collider as SphereCollider;
	}
	
	private void Update()
	{
		if(windSphere != null)
		{
		}
		
		// The force's x goes to velocity z, and its y stays y.
		particles.worldVelocity = new Vector3(0.0f, windForce.force.y, windForce.force.x);
	}
}
