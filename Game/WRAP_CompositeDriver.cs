/// <summary>
/// CompositeDriver subclass with no members beyond an empty public constructor.
/// </summary>
public class WRAP_CompositeDriver : CompositeDriver {
    public WRAP_CompositeDriver() { }
}
