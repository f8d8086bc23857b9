using UnityEngine;

/// <summary>
/// Moves its object from waypoint to waypoint at speed units a second, back to the first after the
/// last.
/// </summary>
public class ScriptedPatrol : MonoBehaviour {
	public Transform[] waypoints;
	public float speed = 2.0f;
	
	private int next;
	
	protected void Update() {
		if (waypoints == null || waypoints.Length == 0) {
			return;
		}
		Vector3 toGoal = waypoints[next].position - transform.position;
		float step = speed * Time.deltaTime;
		if (toGoal.magnitude > step) {
			transform.position += toGoal.normalized * step;
		} else {
			transform.position = waypoints[next].position;
			next = (next + 1) % waypoints.Length;
		}
	}
}
