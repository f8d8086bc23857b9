/// <summary>
/// ShallowWater subclass with an empty public constructor and no other members.
/// </summary>
public class WRAP_ShallowWater : ShallowWater {
    public WRAP_ShallowWater() { }
}
