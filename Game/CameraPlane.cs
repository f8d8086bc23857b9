/*
 * Base for a camera-facing quad. On Start it builds a unit quad centred on the origin in the x/y
 * plane when the MeshFilter has no mesh, then keeps the renderer's material for subclasses.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CameraPlane : MonoBehaviour {
    public Camera cam;
    protected Material material;

    protected virtual void Start() {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // A mesh already assigned in the scene is kept as is.
        if (!meshFilter.sharedMesh) {
            Mesh m = new Mesh();
            Vector3[] verts = new Vector3[4];
            Vector2[] texcoords = new Vector2[4];
            verts[0] = new Vector3(-0.5f, -0.5f, 0);
            texcoords[0] = new Vector2(0, 0);
            verts[1] = new Vector3(0.5f, -0.5f, 0);
            texcoords[1] = new Vector2(1, 0);
            verts[2] = new Vector3(0.5f, 0.5f, 0);
            texcoords[2] = new Vector2(1, 1);
            verts[3] = new Vector3(-0.5f, 0.5f, 0);
            texcoords[3] = new Vector2(0, 1);
            int[] tris = { 0, 1, 2, 0, 2, 3 }; // 2 triangles
            m.vertices = verts;
            m.uv = texcoords;
            m.triangles = tris;
            meshFilter.mesh = m;
        }
        // Taking renderer.material gives this object its own material instance, so tinting it
        // leaves the shared asset alone.
        material = renderer.material;
    }
}
