/// <summary>
/// CubemapLight subclass whose behaviour all comes from the base class.
/// </summary>
public class WRAP_CubemapLight : CubemapLight {
    public WRAP_CubemapLight() { }
}
