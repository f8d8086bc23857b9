/// <summary>
/// InterClimb subclass with an empty public constructor and no other members.
/// </summary>
public class WRAP_InterClimb : InterClimb {
    public WRAP_InterClimb() { }
}
