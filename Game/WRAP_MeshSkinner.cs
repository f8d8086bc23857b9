/// <summary>
/// MeshSkinner subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_MeshSkinner : MeshSkinner {
    public WRAP_MeshSkinner() { }
}
