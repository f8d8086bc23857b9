/*
 * Controls a launched spike projectile. In flight, LateUpdate keeps it on the x = 0 plane and
 * turns its up axis along its velocity. The first collision moves the spike and its trigger to
 * layer 16, applies a random impulse at the contact point and starts a five-second countdown to
 * destruction. Any spike that falls below y = -20 is destroyed as well.
 */
using System;
using UnityEngine;
public class SpikeBehaviour : MuseBehaviour
{
	[SerializeField]
	protected InterAttack attack;
	[SerializeField]
	protected Rigidbody _rigidbody;
	[SerializeField]
	protected GameObject spineTrigger;
	[SerializeField]
	protected Rigidbody motionRigidbody;
	private float dTimer;
	private bool didCollide;
	/// <summary>
	/// Looks up the attack and rigidbody only when they were not assigned in the inspector.
	/// </summary>
	protected override void CollectDependencies()
	{
		base.CollectDependencies();
		if (this.attack == null)
		{
			this.attack = base.MuseGetComponent<InterAttack>();
		}
		if (this._rigidbody == null)
		{
			this._rigidbody = base.MuseGetComponent<Rigidbody>();
		}
	}

	protected void OnCollisionEnter(Collision c)
	{
		// Only the first collision counts, so the layer change, impulse and timer happen once.
		if (!this.didCollide)
		{
			this.spineTrigger.layer = 16;
			base.gameObject.layer = 16;
			// Each impulse component is uniform in the range -25 to 25.
			this.motionRigidbody.AddForceAtPosition(new Vector3((UnityEngine.Random.value - 0.5f) * 50f, (UnityEngine.Random.value - 0.5f) * 50f, (UnityEngine.Random.value - 0.5f) * 50f), c.contacts[0].point, ForceMode.Impulse);
			this.didCollide = true;
			this.dTimer = 5f;
		}
	}

	protected void Update()
	{
		if (this.dTimer > 0f)
		{
			this.dTimer -= Time.deltaTime;
			if (this.dTimer <= 0f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		// Separate from the collision timer, so a spike that never hits anything is still removed
		// once it falls out of the level.
		if (base.transform.position.y < -20f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected void LateUpdate()
	{
		// Runs only until the first collision; after that, physics moves the spike freely.
		if (!this.didCollide)
		{
			Vector3 position = this.position;
			position.x = 0f;
			this.position = position;
			base.transform.up = this._rigidbody.velocity;
		}
	}
}
