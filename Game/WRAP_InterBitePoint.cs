/// <summary>
/// InterBitePoint subclass with only a public parameterless constructor.
/// </summary>
public class WRAP_InterBitePoint : InterBitePoint {
    public WRAP_InterBitePoint() { }
}
