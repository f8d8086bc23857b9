using UnityEngine;

/// <summary>
/// A light character mover: Move slides the object up or down first, then along z and x, each
/// axis stopping short of the nearest solid collider on the mask that a ray from the centre meets.
/// </summary>
public class MuseCharacterController : MonoBehaviour
{
	public Vector3 center;
	public float radius = 0.5f;
	public float height = 2f;
	public int collisionMask = -1;

	public CollisionFlags Move(Vector3 motion)
	{
		CollisionFlags flags = CollisionFlags.None;
		Vector3[] axes = { Vector3.up, Vector3.forward, Vector3.right };
		for (int a = 0; a < 3; a++)
		{
			float d = Vector3.Dot(motion, axes[a]);
			if (d == 0f)
			{
				continue;
			}
			Vector3 dir = axes[a] * Mathf.Sign(d);
			float reach = a == 0 ? height * 0.5f : radius;
			float allowed = Mathf.Abs(d);
			foreach (RaycastHit hit in Physics.RaycastAll(transform.position + center, dir, reach + allowed, collisionMask))
			{
				if (!hit.collider.isTrigger && hit.collider.gameObject != gameObject && hit.distance - reach < allowed)
				{
					allowed = Mathf.Max(0f, hit.distance - reach);
					flags |= a != 0 ? CollisionFlags.Sides : d < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				}
			}
			transform.position += dir * allowed;
		}
		return flags;
	}
}
