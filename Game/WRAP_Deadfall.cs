/// <summary>
/// Deadfall subclass that adds nothing beyond a parameterless constructor.
/// </summary>
public class WRAP_Deadfall : Deadfall {
    public WRAP_Deadfall() { }
}
