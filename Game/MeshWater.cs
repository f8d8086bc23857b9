/*
 * Animates a water mesh each update by replacing every vertex height with amplitude × (sin(x + 2t)
 * − cos(z + 1.8t)), which stays within ±2 × amplitude, keeping x and z, then rebuilding normals.
 */
using UnityEngine;

public class MeshWater : ManagedCode {
	public MeshFilter waterMesh;
	private Vector3[] vertices;
	public float amplitude = 0.05f;
	
	protected override void Start ( ) {
		base.Start();
		vertices = waterMesh.mesh.vertices;
	}
	
	public override void DoUpdate ( ) {
		for (int i = 0; i < vertices.Length; ++i) {
			Vector3 temp = vertices[i];
			vertices[i] = 
				new Vector3(
					temp.x,
					amplitude *
					(Mathf.Sin(temp.x + 2 * Time.time) -
				 	 Mathf.Cos(temp.z + 1.8f * Time.time)),
					vertices[i].z);
		}
		
		waterMesh.mesh.vertices = vertices;
		waterMesh.mesh.RecalculateNormals();
	}
}
