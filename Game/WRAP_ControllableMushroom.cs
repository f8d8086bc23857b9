/// <summary>
/// ControllableMushroom subclass that inherits everything and adds only a parameterless
/// constructor.
/// </summary>
public class WRAP_ControllableMushroom : ControllableMushroom {
    public WRAP_ControllableMushroom() { }
}
