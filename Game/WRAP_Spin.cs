/// <summary>
/// Spin subclass with no members of its own besides an empty constructor.
/// </summary>
public class WRAP_Spin : Spin {
    public WRAP_Spin() { }
}
