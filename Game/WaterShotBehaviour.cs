using UnityEngine;

/// <summary>
/// A water projectile that swaps to a splash sprite sequence when it hits something.
/// </summary>
public class WaterShotBehaviour : MonoBehaviour {
	public SpriteSequence sequence;
	
	private void OnCollisionEnter(Collision collision) {
		// The sequence is detached from the shot so that it stays where the hit happened.
		if(sequence != null) {
			renderer.enabled = false;
			sequence.transform.parent = null;
			//back up the sprite sequence so we don't start inside the player
			sequence.transform.position -= collision.relativeVelocity * Time.fixedDeltaTime;
			sequence.enabled = true;
			//sequence enable doesn't seem to stick, so I'm going to just set the renderer to enabled for now
			sequence.renderer.enabled = true;
		}
	}

	protected void FixedUpdate() {
		// Shots that miss are destroyed once they fall below y = -20.
		if(transform.position.y < -20f) {
			Destroy(gameObject);
		}
	}
}
