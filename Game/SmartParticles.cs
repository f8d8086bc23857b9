using UnityEngine;

/// <summary>
/// Emits only while the emitter lies in the camera's active region; particles already out live on.
/// </summary>
[RequireComponent(typeof(ParticleEmitter))]
public class SmartParticles : MonoBehaviour {
	protected void Update() {
		particleEmitter.emit = CameraActiveRegion.IsActive(transform.position);
	}
}
