using UnityEngine;

/// <summary>
/// Turns its object by degreesPerSecond about its own axes.
/// </summary>
public class Spin : MonoBehaviour {
	public Vector3 degreesPerSecond = new Vector3(0, 90, 0);
	
	protected void Update() {
		transform.Rotate(degreesPerSecond * Time.deltaTime);
	}
}
