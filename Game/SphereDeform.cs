/*
 * Wobbles a mesh each update by pushing every original vertex along its original normal by the
 * difference of two travelling waves, then rebuilding normals.
 */
using UnityEngine;

public class SphereDeform : ManagedCode {
	public MeshFilter sphereMesh;
	private Vector3[] vertices;
	private Vector3[] nowvertices;
	private Vector3[] normals;
	public float amplitude = 0.05f;
	
	private float random;
	
	protected override void Start ( ) {
		base.Start();
		vertices = sphereMesh.mesh.vertices;
		nowvertices = sphereMesh.mesh.vertices;
		normals = sphereMesh.mesh.normals;
		random = UnityEngine.Random.value + 1;
	}
	
	public override void DoUpdate ( ) {
		// About one update in twenty picks a new spatial scale in [1, 2), so the pattern jumps
		// abruptly; offsets stay within ±2 × amplitude of the unchanged source vertices.
		if (UnityEngine.Random.value > 0.95) {
			random = UnityEngine.Random.value + 1;
		}
		for (int i = 0; i < vertices.Length; ++i) {
			Vector3 vert = vertices[i]; //Original vertex at index i
			Vector3 normal = normals[i]; // Normal vertex at index i
			float offset = amplitude *
				(Mathf.Sin(10 * vert.y * random + 23 * Time.time) -
				 Mathf.Cos(10 * vert.x * random+ 17 * Time.time));
			Vector3 newvert = vert + normal * offset;
			nowvertices[i] = newvert;
		}
		
		sphereMesh.mesh.vertices = nowvertices;
		sphereMesh.mesh.RecalculateNormals();
	}
}
