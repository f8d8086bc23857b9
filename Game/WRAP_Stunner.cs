/// <summary>
/// Stunner subclass with only an empty public constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_Stunner : Stunner {
    public WRAP_Stunner() { }
}
