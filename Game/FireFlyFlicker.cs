using UnityEngine;

/// <summary>
/// Blinks a firefly: its light and renderer go on and off together, each phase lasting a random
/// time between minTime and maxTime.
/// </summary>
public class FireFlyFlicker : MonoBehaviour {
	public float minTime = 0.1f;
	public float maxTime = 1.0f;
	
	private bool lit = true;
	private float timer;
	
	protected void Update() {
		timer -= Time.deltaTime;
		if (timer > 0) {
			return;
		}
		lit = !lit;
		timer = Random.Range(minTime, maxTime);
		if (light != null) light.enabled = lit;
		if (renderer != null) renderer.enabled = lit;
	}
}
