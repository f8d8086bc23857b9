using UnityEngine;

/// <summary>
/// Adds up to three spikes, stacked upward, to a wall and registers each one with a spike region.
/// </summary>
public class SpikeWallResponder : MonoBehaviour {

	public Vector3 firstSpikePosition;
	private Vector3 spikePosition;
	
	private int spikeCount = 0;
	
	public InterSpikeRegion region;
	
	private Quaternion spikeRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
	public GameObject spikePrefab;
	
	public void Awake()
	{
		spikePosition = firstSpikePosition + transform.position;
	}
	
	public void AddNextSpike()
	{
		// With three spikes placed, further calls do nothing.
		if(spikeCount < 3)
		{
			GameObject instance = Instantiate(spikePrefab, spikePosition, spikeRotation) as GameObject;
			InterWallSpike splorp = instance.GetComponent<InterWallSpike>();
			region.RegisterSpike(splorp);
			
			// Spikes stack 0.9 units apart: the base position, then +0.9, then +1.8.
			spikePosition = spikePosition + new Vector3(0, 0.9f, 0);
			spikeCount++;
		}
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(firstSpikePosition+transform.position, 0.5f);
	}
	
	/// <summary>
	/// At the end of the cutscene, any spikes not yet added are filled in.
	/// </summary>
	public void FMVDone()
	{
		while(spikeCount <3) AddNextSpike();
	}
	
	
}
