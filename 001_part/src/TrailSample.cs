using UnityEngine;

/// <summary>
/// One point of a TrailBuilder's trail: taken where a transform stands, it drifts by its velocity and is
/// dropped once its lifetime has passed. u is its place along the trail (0 at the first sample, 1 at the last).
/// </summary>
public struct TrailSample
{
	public Vector3 position;
	public Vector3 velocity;
	public float birthTime;
	public float lifetime;
	public float u;

	public TrailSample(Transform source, float lifetime)
	{
		position = source.position;
		velocity = Vector3.zero;
		birthTime = Time.time;
		this.lifetime = lifetime;
		u = 0f;
	}

	public bool Expired
	{
		get { return Time.time - birthTime > lifetime; }
	}
}
