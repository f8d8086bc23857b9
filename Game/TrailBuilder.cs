using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ribbon through its samples, widening from minWidth at the first sample to maxWidth at the
/// last. Self-sampling, it drops a sample at its position each frame that lives sampleLife
/// seconds; otherwise its owner places the samples. Drawn by its MultiTrailRenderer.
/// </summary>
public class TrailBuilder : MonoBehaviour {
	public bool selfSampling = true;
	public float sampleLife = 1.0f;
	public float minWidth = 0.1f;
	public float maxWidth = 0.1f;
	
	[System.NonSerialized] public List<TrailSample> samples = new List<TrailSample>();
	[System.NonSerialized] public bool meshOutOfDate = true;
	[System.NonSerialized] internal Vector3[] vertices = new Vector3[0];
	[System.NonSerialized] internal Vector2[] uvs = new Vector2[0];
	
	private MultiTrailRenderer trailRenderer;
	
	public void SetRenderer(MultiTrailRenderer newRenderer) {
		if (trailRenderer != null) trailRenderer.trails.Remove(this);
		trailRenderer = newRenderer;
		if (trailRenderer != null) trailRenderer.trails.Add(this);
	}
	
	public void UpdateUVs() {
		float along = 0;
		for (int i = 0; i < samples.Count; i++) {
			TrailSample s = samples[i];
			if (i > 0) along += Vector3.Distance(samples[i - 1].position, s.position);
			s.uv = along;
			samples[i] = s;
		}
		meshOutOfDate = true;
	}
	
	protected void Update() {
		float dt = Time.deltaTime;
		if (selfSampling) {
			samples.Add(new TrailSample(transform, sampleLife));
		}
		for (int i = samples.Count - 1; i >= 0; i--) {
			TrailSample s = samples[i];
			s.life -= dt;
			s.position += s.velocity * dt;
			if (s.life <= 0) samples.RemoveAt(i);
			else samples[i] = s;
		}
		if (selfSampling) UpdateUVs();
		meshOutOfDate |= samples.Count > 0;
	}
	
	/// <summary>
	/// Two vertices a sample, either side of the trail across the view direction.
	/// </summary>
	internal void BuildMesh(Vector3 viewDirection) {
		int n = samples.Count;
		vertices = new Vector3[2 * n];
		uvs = new Vector2[2 * n];
		for (int i = 0; i < n; i++) {
			Vector3 along = samples[System.Math.Min(i + 1, n - 1)].position - samples[System.Math.Max(i - 1, 0)].position;
			float width = n > 1 ? Mathf.Lerp(minWidth, maxWidth, i / (float) (n - 1)) : minWidth;
			Vector3 side = Vector3.Cross(along, viewDirection).normalized * (width * 0.5f);
			vertices[2 * i] = samples[i].position - side;
			vertices[2 * i + 1] = samples[i].position + side;
			uvs[2 * i] = new Vector2(samples[i].uv, 0);
			uvs[2 * i + 1] = new Vector2(samples[i].uv, 1);
		}
		meshOutOfDate = false;
	}
	
	protected void OnDestroy() {
		SetRenderer(null);
	}
}
