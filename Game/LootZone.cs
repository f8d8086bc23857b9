using UnityEngine;

public class LootZone : MonoBehaviour 
{
	/// <summary>
	/// -1 means no zone id is assigned.
	/// </summary>
	public int lootZoneId = -1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
