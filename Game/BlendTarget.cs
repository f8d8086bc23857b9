/*
 * Holds a snapshot of mesh geometry as serialized arrays for blend animation to read later.
 * SetMesh takes positions, normals, tangents, triangles and UVs from a Mesh; the three-array
 * constructor copies positions, normals and tangents element by element and leaves triangles and
 * UVs unset. OverWriteTarget replaces positions and normals in place only when the vertex count
 * matches Length.
 */
using UnityEngine;

public class BlendTarget : ScriptableObject{
	[SerializeField]
	protected Vector3[] _vertexCache;
	
	[SerializeField]
	protected Vector3[] _normalCache;
	
	[SerializeField]
	protected Vector4[] _tangentCache;
	
	[SerializeField]
	protected int[] _triangleCache;
	
	[SerializeField]
	protected Vector2[] _uvCache;
	
	private int length;
	
	public Vector3[] vertices	{get { return _vertexCache; }}
	public Vector3[] normals	{get { return _normalCache; }}
	public Vector4[] tangents	{get { return _tangentCache; }}
	
	public int[] 	triangles { get { return _triangleCache; } }
	public Vector2[] uv			{ get { return _uvCache; } }
	
	public int Length { get { return length; } }
	
	public BlendTarget()
	{
		
	}
	
	public BlendTarget(Mesh meshData)
	{
		SetMesh(meshData);
	}
	
	public BlendTarget(Vector3[] verts, Vector3[] norms, Vector4[] tans)
	{
		length = verts.Length;
		_vertexCache = new Vector3[length];
		_normalCache = new Vector3[length];
		_tangentCache = new Vector4[length];
		
		for(int i=0;i<length;i++){
			_vertexCache[i]		= verts[i];
			_normalCache[i]		= norms[i];
			_tangentCache[i]	= tans[i];
		}
	}
	
	public void SetMesh(Mesh mesh)
	{
		// Each Mesh array property returns a fresh array, so this target keeps its own data apart
		// from the mesh.
		_vertexCache		= mesh.vertices;
		_normalCache		= mesh.normals;
		_tangentCache		= mesh.tangents;
		
		length = _vertexCache.Length;
 
		_triangleCache		= mesh.triangles;
		_uvCache			= mesh.uv;
	}
	
	public void OverWriteTarget(Vector3[] verts, Vector3[] norms)
	{
		// Only verts is length-checked; norms must have at least as many entries, e.g. 100
		// positions and 100 normals for a 100-vertex target.
		if(verts.Length == length)
		{
			verts.CopyTo(_vertexCache, 0);
			norms.CopyTo(_normalCache, 0);
		}
		else
		{
			MuseLog.LogError("Cannot OverWriteTarget when vertex array lengths are not equal!");
		}
	}
}
