/// <summary>
/// InterBreakableRocks subclass whose behaviour all comes from the base class.
/// </summary>
public class WRAP_InterBreakableRocks : InterBreakableRocks {
    public WRAP_InterBreakableRocks() { }
}
