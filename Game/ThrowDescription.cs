/*
 * Serializable pair of a projectile template object and its intended flight time.
 */
using UnityEngine;

[System.Serializable]
public class ThrowDescription {
	public GameObject prefab;
	public float travelTime;
}
