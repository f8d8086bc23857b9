/*
 * Steers AmbientParticles particles each frame with point forces from a list of transforms, plus
 * damping and a constant world force. The velocities are written into each source's shared
 * particle array, which that source then moves and hands back to its emitter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleAffector : MonoBehaviour {
	public AmbientParticles[] affected;
	private List<Transform> affectorPoints = new List<Transform>();
	public float force;
	public float damping = 0.5f;
	
	public Transform[] initialAffectors; // for inspector

	public Vector3 worldForce;
	
	private Vector3[] affectors;

	public void Awake()
	{
		affectorPoints = new List<Transform>();
		for(int i = 0; i < initialAffectors.Length; i++)
		{
			affectorPoints.Add (initialAffectors[i]);
		}
		// The affector list is fixed from here on, so the cached positions array keeps its size.
		affectors = new Vector3[affectorPoints.Count];
	}
	
	
	public void Update()
	{
		// retrieve the positions of the affectors
		for(int i = 0; i < affectorPoints.Count; i++)
		{
			affectors[i] = affectorPoints[i].position;
		}
		
		for(int i = 0; i < affected.Length; i++)
		{			
			Particle[] parts = affected[i].Particles;
			if(parts != null)
			{
				for(int j = 0;  j < parts.Length; j++)
				{
					
					// cache particle velocity
					Vector3 velocity = parts[j].velocity;
					
					// damp particle velocity
					velocity -= velocity * damping * Time.deltaTime;
					
					for(int k = 0; k < affectorPoints.Count; k++)
					{
						// create direction vector
						Vector3 direction = (parts[ j ].position - affectors[ k ]);
						
						// create distance (fast method)
						float distance = direction.sqrMagnitude;
						
						// Dividing by the clamped squared distance scales the push: at 0.5 units
						// it has length 2, at 1 unit length 1, and at 3 units 9 is clamped to 4,
						// giving 0.75.
						direction /= MathLib.Clamp(distance, 0.0f, 4.0f);
						
						velocity += direction * force * Time.deltaTime;
						
						//damp castle proper part of this
						if (distance < 1)
						{
							// Inside one unit, velocity is damped further in proportion to the
							// squared distance.
							velocity -= velocity * distance * damping * Time.deltaTime;
						}
					}

					velocity += worldForce * Time.deltaTime;
					// apply velocity
					parts[j].velocity = velocity;
				}
			}
		}
	}
	
	public void OnDrawGizmosSelected()
	{
		for(int i = 0; i < affectorPoints.Count; i++)
		{
			Gizmos.color = new Color(0.7f, 0.1f, 0.9f, 0.5f);
			Gizmos.DrawSphere(affectorPoints[i].position, Mathf.Abs(force)*0.5f);
		}
	}
}
