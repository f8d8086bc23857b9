/*
 * Stores per-vertex offsets from a base BlendTarget to a shape mesh. The constructor walks every
 * vertex of the shape mesh, subtracts the base position and normal, and sets hasDelta only where
 * the position offset is nonzero, so normal-only changes are not flagged. The base must have at
 * least as many vertices as the shape.
 */
using UnityEngine;

public class BlendShape : ScriptableObject{
	
	[SerializeField]
	private Vector3[] vertexCache;
	
	[SerializeField]
	private Vector3[] normalCache;
	
	[SerializeField]
	private bool[] _hasDelta;
	
	private int length;
	
	public Vector3[] vertices	{get { return vertexCache; }}
	public Vector3[] normals	{get { return normalCache; }}
	
	public bool[] hasDelta { get { return _hasDelta; }}
	public int Length { get { return length; } }
	
	public BlendShape(Mesh shapeData, BlendTarget defaultData){
		length = shapeData.vertices.Length;
		vertexCache = new Vector3[length];
		normalCache = new Vector3[length];
		_hasDelta = new bool[length];
		
		int numChanges = 0;
		
		for(int i=0;i<length;i++){
			
			vertexCache[i] = shapeData.vertices	[i] - defaultData.vertices	[i];
			normalCache[i] = shapeData.normals	[i] - defaultData.normals	[i];
			
			// Unity's Vector3 equality tolerates tiny differences, so near-zero offsets count as
			// unchanged.
			if(vertexCache[i] == Vector3.zero)
			{
				_hasDelta[i] = false;
			}
			else
			{
				_hasDelta[i] = true;
				numChanges++;
			}
		}
		
		MuseLog.Log("Complete - " + numChanges + " vertices of " + length +" total vertices have changed");
	}
}
