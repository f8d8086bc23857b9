/// <summary>
/// CubemapLitObject subclass with an empty public constructor and no other members.
/// </summary>
public class WRAP_CubemapLitObject : CubemapLitObject {
    public WRAP_CubemapLitObject() { }
}
