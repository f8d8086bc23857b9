using UnityEngine;

/// <summary>
/// One recorded point for the play-test visualiser: where and when.
/// </summary>
public class VisualizerSample3D
{
	public Vector3 position;
	public float time;

	public VisualizerSample3D(Vector3 position)
	{
		this.position = position;
		time = Time.time;
	}
}
