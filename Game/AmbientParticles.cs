/*
 * Spawns a batch of particles on an ellipsoidal shell around the object, then moves, fades and
 * recycles them each frame itself instead of letting the emitter emit on its own. Emit fills the
 * emitter, and Update moves each particle, respawns expired ones while emit is true, then writes
 * the array back. The Particles property hands out that same array, so ParticleAffector can change
 * velocities that Update then applies.
 */
using UnityEngine;

public class AmbientParticles : MonoBehaviour {
	private ParticleEmitter emitter;
	public Vector3 spawnEllipse = Vector3.one;
	public Vector3 worldOffset = Vector3.zero;
	public float minSpawnRange;
	public Color[] randomColors = {Color.white};
	public bool emit = true;
	
	private Transform myTransform;
	
	
	
	private Particle[] particles;
	void Awake()
	{
		myTransform = transform;
		
		
		
		emitter = GetComponent<ParticleEmitter>();
		// After this, particles are emitted only through Emit and the respawn branch of Update.
		emitter.emit = false;
		particles = emitter.particles;
	}
	// Use this for initialization
	void Start () 
	{
		if(emit)Emit();
	}
	public void Emit()
	{
		// One particle per unit of maxEmission, each opaque white, whereas recycled particles
		// start transparent and fade in.
		for(int i =0; i < emitter.maxEmission; i++)
		{
			emitter.Emit(
				GetParticleSpawnPoint(minSpawnRange),
				// world velocity + local sapce velocity  + random velocity * random vector
				emitter.worldVelocity + myTransform.TransformDirection(emitter.localVelocity) + Vector3.Scale(emitter.rndVelocity, Random.insideUnitSphere),
				Random.Range(emitter.minSize, emitter.maxSize),
				Random.Range(emitter.minEnergy,emitter.maxEnergy),
				Color.white,
				((emitter.rndRotation) ? Random.Range(0,360) : 0), emitter.rndAngularVelocity * Random.Range(-1.0f, 1.0f)
				);
		}
		particles = emitter.particles;
	}
	public Particle[] Particles
	{
		get{ return particles; }
	}
	void Update()
	{
		// Setting emit to true later, as Cutscene01Responder does, makes the next frame fill an
		// empty emitter.
		if(emit && particles.Length == 0)Emit();
		
		float deltaTime = Time.deltaTime;

		for(int i =0; i< particles.Length; i++)
		{
			Vector3 pos = particles[i].position;
			
			
			Color c = particles[i].color;
			// Alpha rises by 2 per second, so a recycled particle starting at 0 becomes opaque
			// after half a second.
			if(c.a < 1.0f)particles[i].color = new Color(c.r, c.g, c.b, particles[i].color.a + deltaTime*2.0f);
			
			particles[i].position = pos + particles[i].velocity * deltaTime;
			particles[i].rotation = particles[i].rotation + particles[i].angularVelocity * deltaTime;
			
			if(particles[i].energy < 0.0f && emit)
			{
				int rColor = Random.Range(0,randomColors.Length);
				particles[i].color = new Color(randomColors[rColor].r, randomColors[rColor].g, randomColors[rColor].b, 0.0f);
				
				particles[i].position = GetParticleSpawnPoint(minSpawnRange);
				particles[i].size = Random.Range(emitter.minSize, emitter.maxSize);
				particles[i].velocity = emitter.worldVelocity + myTransform.TransformDirection(emitter.localVelocity) + Vector3.Scale(emitter.rndVelocity, Random.insideUnitSphere);
				particles[i].energy = Random.Range(emitter.minEnergy,emitter.maxEnergy);
				
			particles[i].rotation = ((emitter.rndRotation) ? Random.Range(0,360) : 0);
			particles[i].angularVelocity = emitter.rndAngularVelocity * Random.Range(-1.0f, 1.0f);
			}
			else if(particles[i].energy > 0.0f)particles[i].energy-=deltaTime;
			
		}
		// The edited array is assigned back so the emitter shows the new positions, colours and
		// energies.
		emitter.particles = particles;
		
	}
	
	private Vector3 GetParticleSpawnPoint(float min)
	{
		// A random unit direction is scaled per axis by spawnEllipse and then by a factor between
		// min and 1; with spawnEllipse (4,2,4) and min 0.5, points land between half-size and
		// full-size copies of that ellipsoid.
		Vector3 spawn = Vector3.Scale(spawnEllipse, Random.onUnitSphere) * Random.Range(min, 1.0f) + myTransform.position + worldOffset;
		
		
		return spawn;
	}
	
	
}
