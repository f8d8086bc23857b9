using UnityEngine;

/// <summary>
/// A point of a trail: it moves by its velocity and is dropped when its life runs out
/// (PositiveInfinity: never). uv is its distance along the trail, set by TrailBuilder.UpdateUVs.
/// </summary>
public struct TrailSample {
	public Vector3 position;
	public Vector3 velocity;
	public float life;
	public float uv;
	
	public TrailSample(Transform source, float life) {
		position = source.position;
		velocity = Vector3.zero;
		this.life = life;
		uv = 0;
	}
}
