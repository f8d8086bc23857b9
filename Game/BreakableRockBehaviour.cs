/*
 * A rock that, once broken, is flung with a fixed velocity under physics and destroyed when it
 * falls below y = -20.
 */
using UnityEngine;

public class BreakableRockBehaviour : MuseBehaviour {
	[SerializeField]
	private Vector3 throwForce;
	
	private bool isBroken = false;
	
	private void Update() {
		if (transform.position.y < -20) {
			Destroy(gameObject);
		}
	}
	
	public virtual void Break() {
		// The layer changes on every call, but velocity is applied only once and only when a
		// rigidbody exists.
		gameObject.layer = 16;
		if (!isBroken && rigidbody!=null) {
			rigidbody.isKinematic = false;
			rigidbody.velocity = throwForce;
			isBroken = true;
		}
	}
	
	protected void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;
		// Previews the throw as a ballistic arc from throwForce and gravity.
		MoreGizmos.DrawBallisticArc(transform.position, throwForce, Physics.gravity, 2.0f, 0.1f);
	}
}
