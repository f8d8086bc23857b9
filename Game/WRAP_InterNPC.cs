/// <summary>
/// InterNPC subclass with only an empty public constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_InterNPC : InterNPC {
    public WRAP_InterNPC() { }
}
