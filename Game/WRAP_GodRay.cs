/// <summary>
/// GodRay subclass with no members of its own besides an empty constructor.
/// </summary>
public class WRAP_GodRay : GodRay {
    public WRAP_GodRay() { }
}
