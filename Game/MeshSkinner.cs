using UnityEngine;

/// <summary>
/// Rigid skinning: each vertex of the mesh follows one bone (vertexBones[i]), keeping the place it
/// had relative to that bone at Start.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class MeshSkinner : MonoBehaviour {
	public Transform[] bones;
	public int[] vertexBones;
	
	private Mesh mesh;
	private Vector3[] boneSpace;
	
	protected void Start() {
		mesh = GetComponent<MeshFilter>().mesh;
		boneSpace = mesh.vertices;
		for (int i = 0; i < boneSpace.Length; i++) {
			boneSpace[i] = bones[vertexBones[i]].InverseTransformPoint(transform.TransformPoint(boneSpace[i]));
		}
	}
	
	protected void LateUpdate() {
		Vector3[] vertices = new Vector3[boneSpace.Length];
		for (int i = 0; i < vertices.Length; i++) {
			vertices[i] = transform.InverseTransformPoint(bones[vertexBones[i]].TransformPoint(boneSpace[i]));
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
	}
}
