/*
 * Morphs a mesh toward one of the serialized BlendTargets. CollectDependencies builds a hidden
 * working mesh from shapes[0] and caches its positions and normals. SetTarget snapshots the
 * current blended arrays as the starting point, and SetAlpha interpolates linearly from that
 * snapshot toward the chosen target, pushing the result to the MeshFilter. Switching targets
 * mid-blend therefore starts from wherever the previous blend stood, not from the base shape.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BlendTargetAnimator : MuseBehaviour {
	
	[SerializeField]
	protected BlendTarget[] shapes;
	
	private Mesh resultMesh;
	
	private Vector3[] vertices;
	private Vector3[] normals;
	private Vector3[] cachedVertices;
	private Vector3[] cachedNormals;
	
	private int vertexCount;
	
	private int target;
	private float alpha;
	
	public void SetTarget(int shape){
		if(shape != target && shape < shapes.Length){
			target = shape;
			// Copying the live arrays freezes the in-between shape, so the next blend starts from
			// it.
			vertices.CopyTo(cachedVertices,0);
			normals.CopyTo(cachedNormals,0);
			
			//Force recalc
			SetAlpha(0);
		}
	}
	
	public void SetAlpha(float val){
		// An unchanged alpha does no work, so SetTarget's SetAlpha(0) recomputes only when alpha
		// was not already 0.
		if(val != alpha){
			alpha = val;
			Blend();
		}
	}
	
	public int TargetIndex{
		get{
			return target;
		}
		set{
			SetTarget(value);
		}
	}
	
	protected override void CollectDependencies () {
		base.CollectDependencies ();
		if(resultMesh == null)
			BuildMesh();
	}
	
	private void Blend()
	{
		float invAlpha = (1-alpha);
		BlendTarget shape = shapes [target];
		
		for(int i=0; i<vertexCount; i++){
			// With alpha 0.25 each vertex is 75% snapshot and 25% target; x going from 0 toward 4
			// gives 1.
			vertices	[i]	= invAlpha * cachedVertices	[i] + alpha * shape.vertices	[i];
			normals		[i]	= invAlpha * cachedNormals	[i] + alpha * shape.normals		[i];
		}
		resultMesh.vertices	= vertices;
		resultMesh.normals	= normals;
		
		meshFilter.mesh		= resultMesh;
	}
	
	private void BuildMesh(){
		if(resultMesh == null)
		{
			resultMesh = new Mesh();
			resultMesh.hideFlags = HideFlags.HideAndDontSave;
		}
		//Update base shape
		
		BlendTarget baseShape = shapes[0];
		resultMesh.vertices		= baseShape.vertices;
		resultMesh.normals		= baseShape.normals;
		resultMesh.triangles	= baseShape.triangles;
		resultMesh.uv			= baseShape.uv;
		resultMesh.tangents		= baseShape.tangents;

		meshFilter.mesh = resultMesh;
		
		// Reading Mesh arrays back returns separate copies, so vertices and cachedVertices never
		// alias each other.
		vertices = resultMesh.vertices;
		normals = resultMesh.normals;
		cachedVertices = resultMesh.vertices;
		cachedNormals = resultMesh.normals;
		
		vertexCount = vertices.Length;
		
		resultMesh.RecalculateBounds();
	}
}
