// Stand-in for the game engine's Rigidbody (UnityEngine): a body that, unless kinematic, falls under Physics.gravity and moves and spins by its velocities each fixed step.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		[field: NonSerialized] public Vector3 velocity { get; set; }
		[field: NonSerialized] public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		/// Changes the velocity by the force, and the spin as a solid ball of the body's size pushed off its centre.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (isKinematic) return;
			Vector3 dv = mode == ForceMode.Force ? force * (Time.fixedDeltaTime / mass) : mode == ForceMode.Impulse ? force / mass
				: mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
			velocity += dv;
			Vector3 centre = transform.position;
			float r = 0.5f;
			Collider c = GetComponent<Collider>();
			if (c != null)
			{
				c.GetBox(out Vector3 min, out Vector3 max);
				centre = (min + max) / 2;
				r = Math.Max(1e-3f, Math.Max(max.x - min.x, Math.Max(max.y - min.y, max.z - min.z)) / 2);
			}
			angularVelocity += Vector3.Cross(position - centre, dv) / (0.4f * r * r);
		}

		internal override void EngineFixedUpdate()
		{
			if (isKinematic) return;
			float dt = Time.deltaTime;
			if (useGravity) velocity += Physics.gravity * dt;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
	}
}
