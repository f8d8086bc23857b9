using UnityEngine;

/// <summary>
/// Level ground: puts its object and everything under it on the ground layer (9), which the
/// players stand on.
/// </summary>
public class TerrainBehaviour : MonoBehaviour {
	public const int TERRAIN_LAYER = 9;
	
	protected void Awake() {
		foreach (Transform t in GetComponentsInChildren<Transform>()) {
			t.gameObject.layer = TERRAIN_LAYER;
		}
	}
}
