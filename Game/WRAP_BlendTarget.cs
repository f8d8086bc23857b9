/// <summary>
/// BlendTarget subclass that mirrors three base constructors: an empty one, one from a mesh, and
/// one from vertex, normal and tangent arrays.
/// </summary>
public class WRAP_BlendTarget : BlendTarget {
    public WRAP_BlendTarget() { }
    public WRAP_BlendTarget( UnityEngine.Mesh meshData ) : base( meshData ) { }
    public WRAP_BlendTarget( UnityEngine.Vector3[] verts, UnityEngine.Vector3[] norms, UnityEngine.Vector4[] tans ) 
        : base( verts, norms, tans ) { }
}
