/// <summary>
/// NullDriver subclass whose behaviour all comes from the base class.
/// </summary>
public class WRAP_NullDriver : NullDriver {
    public WRAP_NullDriver() { }
}
