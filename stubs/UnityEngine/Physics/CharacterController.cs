// Stand-in for the game engine's CharacterController (UnityEngine): an upright capsule (as its box) that Move slides axis by axis, stopping against solid colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		// The engine's default skin width: the gap the controller keeps to what it stops against.
		const float Skin = 0.08f;

		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public float slopeLimit { get; set; } = 45f;
		[field: NonSerialized] public bool isGrounded { get; private set; }
		[field: NonSerialized] public CollisionFlags collisionFlags { get; private set; }

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			Vector3 e = new Vector3(r, Math.Max(height * Math.Abs(s.y) / 2, r), r);
			min = c - e;
			max = c + e;
		}

		/// Moves up first (or sideways first when going down), one axis at a time; each axis stops short of the nearest
		/// solid collider in the way. Colliders it already overlaps do not stop it. Every collider stopped against gets
		/// OnControllerColliderHit sent to this object.
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			if (!live) return flags;
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in Physics.Live())
				if (!c.isTrigger && c.gameObject != gameObject && Physics.Collides(this, c)) solids.Add(c);
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			foreach (int axis in motion.y > 0 ? new[] { 1, 0, 2 } : new[] { 0, 2, 1 })
			{
				float d = Physics.Ax(motion, axis);
				if (d == 0) continue;
				GetBox(out Vector3 min, out Vector3 max);
				List<KeyValuePair<Collider, float>> inWay = new List<KeyValuePair<Collider, float>>();
				float allowed = Math.Abs(d);
				foreach (Collider c in solids)
				{
					c.GetBox(out Vector3 bmin, out Vector3 bmax);
					if (!Physics.OverlapOn((axis + 1) % 3, min, max, bmin, bmax) || !Physics.OverlapOn((axis + 2) % 3, min, max, bmin, bmax)) continue;
					float gap = d > 0 ? Physics.Ax(bmin, axis) - Physics.Ax(max, axis) : Physics.Ax(min, axis) - Physics.Ax(bmax, axis);
					if (gap < -Physics.Eps || gap - Skin >= Math.Abs(d)) continue;
					inWay.Add(new KeyValuePair<Collider, float>(c, gap));
					allowed = Math.Min(allowed, Math.Max(0, gap - Skin));
				}
				float step = Math.Sign(d) * allowed;
				transform.position += Physics.With(Vector3.zero, axis, step);
				if (inWay.Count == 0) continue;
				flags |= axis != 1 ? CollisionFlags.Sides : d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				GetBox(out min, out max);
				Vector3 centre = (min + max) / 2;
				foreach (KeyValuePair<Collider, float> w in inWay)
					if (Math.Max(0, w.Value - Skin) <= allowed + Physics.Eps)
					{
						w.Key.GetBox(out Vector3 bmin, out Vector3 bmax);
						hits.Add(new ControllerColliderHit(w.Key, Physics.Clamp(centre, bmin, bmax), Physics.With(Vector3.zero, axis, -Math.Sign(d))));
					}
			}
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits)
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(Collider collider, Vector3 point, Vector3 normal)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
		}

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
	}
}
