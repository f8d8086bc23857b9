using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws every trail that names it as one mesh, rebuilt each frame; identifier lets scripts find
/// the renderer of their kind of trail.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class MultiTrailRenderer : MonoBehaviour {
	public string identifier;
	
	[System.NonSerialized] internal List<TrailBuilder> trails = new List<TrailBuilder>();
	
	protected void LateUpdate() {
		Vector3 view = Camera.main != null ? Camera.main.transform.forward : Vector3.right;
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (TrailBuilder trail in trails) {
			if (trail.meshOutOfDate) trail.BuildMesh(view);
			int first = vertices.Count;
			foreach (Vector3 v in trail.vertices) vertices.Add(transform.InverseTransformPoint(v));
			uvs.AddRange(trail.uvs);
			for (int i = first; i + 3 < vertices.Count; i += 2) {
				triangles.AddRange(new int[] { i, i + 1, i + 2, i + 2, i + 1, i + 3 });
			}
		}
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.triangles = new int[0];
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();
	}
}
