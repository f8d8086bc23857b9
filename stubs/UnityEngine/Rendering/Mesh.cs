// Stand-in for the game engine's Mesh and MeshFilter (UnityEngine): vertex arrays kept as copies, normals recomputed from triangles.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		/// The mesh filter that made this mesh as its own copy (MeshFilter.mesh), if any.
		[System.NonSerialized] internal MeshFilter instanceOwner;

		public Mesh() { name = ""; }

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			verts = source.vertices;
			norms = source.normals;
			tans = source.tangents;
			uvs = source.uv;
			tris = source.triangles;
		}

		// The getters and setters copy, as the engine's do.
		public Vector3[] vertices { get { return (Vector3[]) verts.Clone(); } set { verts = (Vector3[]) value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[]) norms.Clone(); } set { norms = (Vector3[]) value.Clone(); } }
		public Vector4[] tangents { get { return (Vector4[]) tans.Clone(); } set { tans = (Vector4[]) value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[]) uvs.Clone(); } set { uvs = (Vector2[]) value.Clone(); } }
		public int[] triangles { get { return (int[]) tris.Clone(); } set { tris = (int[]) value.Clone(); } }

		/// Bounds are not kept (nothing reads them), so there is nothing to recompute.
		public void RecalculateBounds() { }

		/// Each vertex normal is the normalized sum of the area-weighted normals of the triangles using it.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// This filter's own copy of its mesh, made on first access (a new empty mesh when none is assigned), as the engine does.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && ReferenceEquals(sharedMesh.instanceOwner, this)) return sharedMesh;
				sharedMesh = sharedMesh != null ? new Mesh(sharedMesh) : new Mesh();
				sharedMesh.instanceOwner = this;
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}
}
