/// <summary>
/// NpcType subclass with no members of its own besides an empty constructor.
/// </summary>
public class WRAP_NpcType : NpcType {
    public WRAP_NpcType() { }
}
