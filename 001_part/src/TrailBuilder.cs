using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a ribbon mesh along a list of samples for a MultiTrailRenderer to draw. A self-sampling trail
/// adds a sample where its transform stands each frame; otherwise its owner places the samples. Samples
/// drift by their velocity and expire after their lifetime; the ribbon widens from minWidth at the first
/// sample to maxWidth at the last, and is rebuilt whenever it is out of date.
/// </summary>
public class TrailBuilder : MonoBehaviour
{
	public List<TrailSample> samples = new List<TrailSample>();
	public bool selfSampling = true;
	public float sampleLifetime = 1f;
	public float minWidth = 0.1f;
	public float maxWidth = 0.1f;
	public bool meshOutOfDate;

	private MultiTrailRenderer trailRenderer;
	private Mesh mesh;

	public void SetRenderer(MultiTrailRenderer renderer)
	{
		trailRenderer = renderer;
	}

	public MultiTrailRenderer TrailRenderer
	{
		get { return trailRenderer; }
	}

	public Mesh Mesh
	{
		get { return mesh; }
	}

	/// <summary>
	/// Places each sample along the trail by the distance walked from the first one.
	/// </summary>
	public void UpdateUVs()
	{
		float total = 0f;
		for (int i = 1; i < samples.Count; i++)
		{
			total += Vector3.Distance(samples[i - 1].position, samples[i].position);
		}
		float walked = 0f;
		for (int i = 0; i < samples.Count; i++)
		{
			TrailSample s = samples[i];
			if (i > 0)
			{
				walked += Vector3.Distance(samples[i - 1].position, s.position);
			}
			s.u = total > 0f ? walked / total : 0f;
			samples[i] = s;
		}
		meshOutOfDate = true;
	}

	private void Update()
	{
		float dT = Time.deltaTime;
		for (int i = samples.Count - 1; i >= 0; i--)
		{
			TrailSample s = samples[i];
			if (s.Expired)
			{
				samples.RemoveAt(i);
				meshOutOfDate = true;
				continue;
			}
			if (s.velocity != Vector3.zero)
			{
				s.position += s.velocity * dT;
				samples[i] = s;
				meshOutOfDate = true;
			}
		}
		if (selfSampling)
		{
			samples.Add(new TrailSample(transform, sampleLifetime));
			UpdateUVs();
		}
		if (meshOutOfDate)
		{
			BuildMesh();
		}
	}

	/// <summary>
	/// Two vertices a sample, either side of the trail across the play plane (the view looks along x).
	/// </summary>
	private void BuildMesh()
	{
		if (mesh == null)
		{
			mesh = new Mesh();
		}
		int n = samples.Count;
		Vector3[] vertices = new Vector3[n * 2];
		Vector2[] uv = new Vector2[n * 2];
		int[] triangles = new int[System.Math.Max(0, n - 1) * 6];
		for (int i = 0; i < n; i++)
		{
			Vector3 p = samples[i].position;
			Vector3 along = samples[System.Math.Min(i + 1, n - 1)].position - samples[System.Math.Max(i - 1, 0)].position;
			Vector3 side = Vector3.Cross(along, Vector3.right).normalized;
			float halfWidth = Mathf.Lerp(minWidth, maxWidth, n > 1 ? (float) i / (n - 1) : 1f) * 0.5f;
			vertices[i * 2] = p + side * halfWidth;
			vertices[i * 2 + 1] = p - side * halfWidth;
			uv[i * 2] = new Vector2(samples[i].u, 0f);
			uv[i * 2 + 1] = new Vector2(samples[i].u, 1f);
			if (i < n - 1)
			{
				int t = i * 6, v = i * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 2;
				triangles[t + 2] = v + 1;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		meshOutOfDate = false;
	}
}
