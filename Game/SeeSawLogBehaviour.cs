using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A log on a pivot that tips toward the side the creatures on it stand on (in the y-z play plane,
/// about the x axis), and settles back level when they leave.
/// </summary>
public class SeeSawLogBehaviour : MonoBehaviour
{
	public float maxAngle = 20f;
	/// <summary>Angular acceleration (degrees/s²) per unit of distance a creature stands from the pivot.</summary>
	public float tipPower = 40f;
	public float levelling = 4f;
	public float damping = 2f;

	private readonly List<InterPlayer> creavures = new List<InterPlayer>();
	private float angle;
	private float angularSpeed;

	public void AddCreavure(InterPlayer player)
	{
		if (!creavures.Contains(player))
		{
			creavures.Add(player);
		}
	}

	public void RemoveCreavure(InterPlayer player)
	{
		creavures.Remove(player);
	}

	protected void FixedUpdate()
	{
		float load = 0f;
		foreach (InterPlayer p in creavures)
		{
			load += p.cachedTransform.position.z - transform.position.z;
		}
		float dt = Time.deltaTime;
		angularSpeed += (load * tipPower - angle * levelling - angularSpeed * damping) * dt;
		angle += angularSpeed * dt;
		if (Mathf.Abs(angle) > maxAngle)
		{
			angle = Mathf.Clamp(angle, -maxAngle, maxAngle);
			angularSpeed = 0f;
		}
		transform.localEulerAngles = new Vector3(angle, 0f, 0f);
	}
}
