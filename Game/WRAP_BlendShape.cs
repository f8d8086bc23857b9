/// <summary>
/// BlendShape subclass whose constructor forwards the mesh and default BlendTarget unchanged to the
/// base.
/// </summary>
public class WRAP_BlendShape : BlendShape {
    public WRAP_BlendShape( UnityEngine.Mesh shapeData, BlendTarget defaultData ) 
        : base( shapeData, defaultData ) { }
}
