using UnityEngine;

/// <summary>
/// Marks a point spikes are fired from, along its up axis; draws that direction in the editor.
/// </summary>
public class SpikeOriginBehaviour : MonoBehaviour {
	public float gizmoLength = 0.5f;
	
	protected void OnDrawGizmos() {
		Gizmos.DrawLine(transform.position, transform.position + transform.up * gizmoLength);
	}
}
