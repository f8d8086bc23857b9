/// <summary>
/// InterAttack subclass that adds just an empty public constructor.
/// </summary>
public class WRAP_InterAttack : InterAttack {
    public WRAP_InterAttack() { }
}
