/// <summary>
/// Goo subclass whose behaviour all comes from Goo, plus a parameterless constructor.
/// </summary>
public class WRAP_Goo : Goo {
    public WRAP_Goo() { }
}
