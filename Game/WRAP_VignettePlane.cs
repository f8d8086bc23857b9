/// <summary>
/// VignettePlane subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_VignettePlane : VignettePlane {
    public WRAP_VignettePlane() { }
}
