// Stand-in for the game engine's Physics (UnityEngine): gravity, ray and sphere queries against collider boxes and spheres,
// the trigger and collision messages after each fixed step, and the mouse messages to the object under the mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
		internal const float Eps = 1e-4f;

		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		static readonly int[] ignoredLayers = new int[32];
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
		static GameObject mouseOver, mouseDown;

		class Contact
		{
			internal Collider a, b;
			internal bool trigger;
		}

		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit hit, distance, layerMask);
		}

		/// The nearest collider on the mask's layers that the ray enters within the distance (triggers too).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit h in Cast(origin, direction, distance, layerMask))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask);
			// Hits come back sorted nearest first here, whereas the engine's RaycastAll returns
			// them in no set order.
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		/// The colliders on the mask's layers whose shape reaches within the radius of the position (triggers too).
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.GetBox(out Vector3 min, out Vector3 max);
				// Any collider that is not a sphere is tested as its world axis-aligned box, so a
				// rotated box or a capsule reaches further here than in the engine, which tests
				// the exact shape.
				Vector3 near = c.GetSphere(out Vector3 centre, out float r) ? centre + (position - centre).normalized * Math.Min(r, (position - centre).magnitude)
					: Clamp(position, min, max);
				if ((near - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) ignoredPairs.Add(Key(collider1, collider2)); else ignoredPairs.Remove(Key(collider1, collider2));
		}

		/// The layer collision matrix (project settings in the engine; the host sets it up).
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }
			else { ignoredLayers[layer1] &= ~(1 << layer2); ignoredLayers[layer2] &= ~(1 << layer1); }
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignoredLayers[layer1] & (1 << layer2)) != 0; }

		/// After each fixed step: enter, stay and exit messages for overlapping pairs where one is a trigger and one side
		/// has a rigidbody or is a character controller (OnTrigger*, with the other collider), or neither is a trigger and
		/// one side has a non-kinematic rigidbody (OnCollision*, with a Collision). Sent to each collider's object and its
		/// rigidbody's object.
		internal static void FixedStep()
		{
			// Only messages come out of this step: overlapping bodies are not pushed apart or
			// stopped, whereas the engine's solver separates them.
			List<Collider> live = Live();
			int n = live.Count;
			Rigidbody[] bodies = new Rigidbody[n];
			bool[] moves = new bool[n];
			for (int i = 0; i < n; i++)
			{
				bodies[i] = live[i].attachedRigidbody;
				moves[i] = bodies[i] != null || live[i] is CharacterController;
			}
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < n; i++)
			{
				if (!moves[i]) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (moves[j] && j < i)) continue;
					Collider a = live[i], b = live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(bodies[i]) && !Dynamic(bodies[j])) continue;
					if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]) || !Collides(a, b) || !Overlap(a, b)) continue;
					now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
				}
			}
			foreach (KeyValuePair<long, Contact> p in contacts)
				if (!now.ContainsKey(p.Key)) Send(p.Value, "Exit");
			Dictionary<long, Contact> before = contacts;
			contacts = now;
			foreach (KeyValuePair<long, Contact> p in now) Send(p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
		}

		/// Once a frame before Update: the GUI element (topmost) or else the nearest collider under the mouse through the main
		/// camera gets OnMouseEnter/Over/Exit; button 0 gives OnMouseDown, OnMouseDrag while held, and on release OnMouseUp to
		/// the object pressed (OnMouseUpAsButton first if the mouse is still over it).
		internal static void MouseEvents()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 mouse = Input.mousePosition;
			GameObject target = null;
			float top = float.NegativeInfinity;
			foreach (GUIElement g in Object.FindObjectsOfType(typeof(GUIElement)))
				if (g.enabled && g.transform.position.z >= top && g.HitTest(mouse)) { target = g.gameObject; top = g.transform.position.z; }
			if (target == null && Raycast(cam.ScreenPointToRay(mouse), out RaycastHit hit, Mathf.Infinity, cam.cullingMask & DefaultRaycastLayers))
				target = hit.collider.gameObject;
			if (Input.GetMouseButtonDown(0))
			{
				mouseDown = target;
				Tell(target, "OnMouseDown");
			}
			else if (!Input.GetMouseButton(0))
			{
				if (mouseDown != null && mouseDown == target) Tell(mouseDown, "OnMouseUpAsButton");
				Tell(mouseDown, "OnMouseUp");
				mouseDown = null;
			}
			else Tell(mouseDown, "OnMouseDrag");
			if (target != mouseOver)
			{
				Tell(mouseOver, "OnMouseExit");
				Tell(target, "OnMouseEnter");
			}
			Tell(target, "OnMouseOver");
			mouseOver = target;
		}

		static void Tell(GameObject go, string message)
		{
			if (go != null && go.activeInHierarchy) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}

		static void Send(Contact p, string phase)
		{
			string message = (p.trigger ? "OnTrigger" : "OnCollision") + phase;
			// The trigger's own object hears first.
			bool triggerFirst = p.trigger && p.b.isTrigger && !p.a.isTrigger;
			Deliver(triggerFirst ? p.b : p.a, triggerFirst ? p.a : p.b, message, p.trigger);
			Deliver(triggerFirst ? p.a : p.b, triggerFirst ? p.b : p.a, message, p.trigger);
		}

		static void Deliver(Collider self, Collider other, string message, bool trigger)
		{
			if (self.destroyed || self.gameObject.destroyed || !self.gameObject.activeInHierarchy) return;
			object arg = other;
			if (!trigger)
			{
				// The Collision carries at most one contact point, the middle of the two boxes'
				// overlap, while the engine reports the contact points its solver finds.
				Collision c = new Collision { collider = other, relativeVelocity = Velocity(self) - Velocity(other), contacts = new ContactPoint[0] };
				self.GetBox(out Vector3 amin, out Vector3 amax);
				other.GetBox(out Vector3 bmin, out Vector3 bmax);
				if (Overlap(self, other))
				{
					// The middle of the overlap, pushed out along the axis of least depth, towards this collider.
					int axis = 0;
					float depth = float.MaxValue;
					for (int i = 0; i < 3; i++)
					{
						float di = Math.Min(Ax(amax, i), Ax(bmax, i)) - Math.Max(Ax(amin, i), Ax(bmin, i));
						if (di < depth) { depth = di; axis = i; }
					}
					Vector3 lo = new Vector3(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y), Math.Max(amin.z, bmin.z));
					Vector3 hi = new Vector3(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y), Math.Min(amax.z, bmax.z));
					float side = Ax(amin + amax, axis) >= Ax(bmin + bmax, axis) ? 1 : -1;
					c.contacts = new[] { new ContactPoint { point = (lo + hi) / 2, normal = With(Vector3.zero, axis, side) } };
				}
				arg = c;
			}
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Vector3 Velocity(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null ? body.velocity : Vector3.zero;
		}

		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }

		internal static List<Collider> Live()
		{
			colliders.RemoveAll(c => c.destroyed);
			return colliders.FindAll(c => c.live);
		}

		internal static bool Collides(Collider a, Collider b)
		{
			return !ignoredPairs.Contains(Key(a, b)) && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Live())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && RayTest(c, origin, direction, distance, out RaycastHit hit)) hits.Add(hit);
			return hits;
		}

		/// Where the ray enters the collider's sphere or box, within the distance; a ray starting inside (or on) it misses it.
		internal static bool RayTest(Collider c, Vector3 origin, Vector3 direction, float distance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float t;
			Vector3 normal;
			if (c.GetSphere(out Vector3 centre, out float r))
			{
				Vector3 m = origin - centre;
				float b = Vector3.Dot(m, dir), disc = b * b - (m.sqrMagnitude - r * r);
				if (disc < 0) return false;
				t = -b - (float) Math.Sqrt(disc);
				normal = (origin + dir * t - centre).normalized;
			}
			else
			{
				// A box, capsule or controller is hit where the ray enters its world axis-aligned
				// box, not its rotated or rounded shape as in the engine.
				c.GetBox(out Vector3 min, out Vector3 max);
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					float o = Ax(origin, i), d = Ax(dir, i);
					if (Math.Abs(d) < 1e-12f)
					{
						if (o < Ax(min, i) || o > Ax(max, i)) return false;
						continue;
					}
					float t1 = (Ax(min, i) - o) / d, t2 = (Ax(max, i) - o) / d;
					if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near > far) return false;
				t = near;
				normal = With(Vector3.zero, axis, -Math.Sign(Ax(dir, axis)));
			}
			if (t < Eps || t > distance) return false;
			hit = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
			return true;
		}

		/// Whether two colliders' shapes overlap (strictly: touching is not overlapping).
		internal static bool Overlap(Collider a, Collider b)
		{
			a.GetBox(out Vector3 amin, out Vector3 amax);
			b.GetBox(out Vector3 bmin, out Vector3 bmax);
			for (int i = 0; i < 3; i++)
				if (!OverlapOn(i, amin, amax, bmin, bmax)) return false;
			bool sa = a.GetSphere(out Vector3 ca, out float ra), sb = b.GetSphere(out Vector3 cb, out float rb);
			if (sa && sb) return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb);
			if (sa) return (Clamp(ca, bmin, bmax) - ca).sqrMagnitude < ra * ra;
			if (sb) return (Clamp(cb, amin, amax) - cb).sqrMagnitude < rb * rb;
			return true;
		}

		internal static bool OverlapOn(int axis, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			return Ax(amin, axis) < Ax(bmax, axis) - Eps && Ax(amax, axis) > Ax(bmin, axis) + Eps;
		}

		internal static float Ax(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		internal static Vector3 With(Vector3 v, int axis, float value)
		{
			if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
			return v;
		}

		internal static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
		{
			return new Vector3(Math.Max(min.x, Math.Min(p.x, max.x)), Math.Max(min.y, Math.Min(p.y, max.y)), Math.Max(min.z, Math.Min(p.z, max.z)));
		}
	}
}
