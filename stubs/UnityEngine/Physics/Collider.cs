// Stand-in for the game engine's colliders (UnityEngine): Collider, BoxCollider, SphereCollider, CapsuleCollider as world axis-aligned boxes (spheres as spheres).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
				return null;
			}
		}

		/// The shape's world axis-aligned box.
		internal virtual void GetBox(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		/// A round shape's world centre and radius; false for box-like shapes.
		internal virtual bool GetSphere(out Vector3 centre, out float radius) { centre = Vector3.zero; radius = 0; return false; }

		internal bool live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			GetBox(out Vector3 min, out Vector3 max);
			return Physics.Clamp(position, min, max);
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Physics.RayTest(this, ray.origin, ray.direction, maxDistance, out hitInfo);
		}

		internal override void EngineAwake() { Physics.colliders.Add(this); }
		internal override void EngineDestroy() { Physics.colliders.Remove(this); }

		/// The world box around a local box (centre, size) carried through the transform's rotation and scale.
		internal void LocalBox(Vector3 centre, Vector3 size, out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(centre);
			Vector3 ax = t.TransformPoint(centre + new Vector3(size.x / 2, 0, 0)) - c;
			Vector3 ay = t.TransformPoint(centre + new Vector3(0, size.y / 2, 0)) - c;
			Vector3 az = t.TransformPoint(centre + new Vector3(0, 0, size.z / 2)) - c;
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			min = c - e;
			max = c + e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void GetBox(out Vector3 min, out Vector3 max) { LocalBox(center, size, out min, out max); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override bool GetSphere(out Vector3 centre, out float r)
		{
			Vector3 s = transform.lossyScale;
			centre = transform.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return true;
		}

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			GetSphere(out Vector3 c, out float r);
			min = c - Vector3.one * r;
			max = c + Vector3.one * r;
		}
	}

	/// A capsule, taken as the box around it; direction is its axis (0 x, 1 y, 2 z).
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			float d = 2 * radius, len = Math.Max(height, d);
			Vector3 size = new Vector3(direction == 0 ? len : d, direction == 1 ? len : d, direction == 2 ? len : d);
			LocalBox(center, size, out min, out max);
		}
	}
}
