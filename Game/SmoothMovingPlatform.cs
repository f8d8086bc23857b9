using UnityEngine;

/// <summary>
/// Swings its object from its start to start + offset and back, once a period, easing in and out
/// at both ends. Moved in the fixed step, as the players ride it there.
/// </summary>
public class SmoothMovingPlatform : MonoBehaviour {
	public Vector3 offset = new Vector3(0, 0, 5);
	public float period = 4.0f;
	
	private Vector3 start;
	private float time;
	
	protected void Awake() {
		start = transform.position;
	}
	
	protected void FixedUpdate() {
		time += Time.deltaTime;
		transform.position = start + offset * (0.5f - 0.5f * Mathf.Cos(time * 2 * Mathf.PI / period));
	}
}
