/*
 * ScriptableObject asset grouping prefabs with placement rules, a scale range and a collision
 * flag.
 */
using UnityEngine;

public class DynamicObjectSet : ScriptableObject
{
	// placement rule stuff
	public GameObject[] prefabs;
	
	public PlacementRule[] rules;
	public float minScale;
	public float maxScale;
	public bool allowCollision = false;
	
	public void Populate (int seed)
	{
	}
}
