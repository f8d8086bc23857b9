/// <summary>
/// InterForce subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_InterForce : InterForce {
    public WRAP_InterForce() { }
}
