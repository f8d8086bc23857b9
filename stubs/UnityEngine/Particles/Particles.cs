// Stand-in for the game engine's legacy particles (UnityEngine): Particle, ParticleEmitter and ParticleAnimator. Nothing is drawn;
// particles are emitted by rate while emit is on, move by their velocity (plus the animator's force), lose energy and die.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		public bool rndRotation;
		public float rndAngularVelocity;
		[System.NonSerialized] List<Particle> live = new List<Particle>();
		[System.NonSerialized] float owed;

		/// A copy of the live particles; setting replaces them.
		public Particle[] particles
		{
			get { return live.ToArray(); }
			set { live = new List<Particle>(value); }
		}

		public int particleCount { get { return live.Count; } }


		/// Emits a random number of particles between minEmission and maxEmission.
		public void Emit() { Emit((int) System.Math.Round(Random.Range(minEmission, maxEmission))); }

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Vector3 rnd = new Vector3(rndVelocity.x * Random.Range(-1f, 1f), rndVelocity.y * Random.Range(-1f, 1f), rndVelocity.z * Random.Range(-1f, 1f));
				Emit(transform.position, worldVelocity + transform.TransformDirection(localVelocity) + rnd, Random.Range(minSize, maxSize),
					Random.Range(minEnergy, maxEnergy), Color.white, rndRotation ? Random.Range(0f, 360f) : 0f, rndAngularVelocity * Random.Range(-1f, 1f));
			}
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { Emit(pos, velocity, size, energy, color, 0f, 0f); }

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			live.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color,
				rotation = rotation, angularVelocity = angularVelocity });
		}

		internal override void EngineUpdate()
		{
			if (!enabled) return;
			float dt = Time.deltaTime;
			ParticleAnimator animator = GetComponent<ParticleAnimator>();
			for (int i = live.Count - 1; i >= 0; i--)
			{
				Particle p = live[i];
				p.energy -= dt;
				if (p.energy <= 0f) { live.RemoveAt(i); continue; }
				if (animator != null)
					p.velocity += (animator.force + new Vector3(animator.rndForce.x * Random.Range(-1f, 1f), animator.rndForce.y * Random.Range(-1f, 1f),
						animator.rndForce.z * Random.Range(-1f, 1f))) * dt;
				p.position += p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				live[i] = p;
			}
			if (!emit) { owed = 0f; return; }
			owed += Random.Range(minEmission, maxEmission) * dt;
			int n = (int) owed;
			owed -= n;
			Emit(n);
		}
	}

	public class ParticleAnimator : Component
	{
		/// A force (acceleration) applied to the particles each second, and a random one of up to rndForce on each axis.
		public Vector3 force, rndForce;
	}
}
