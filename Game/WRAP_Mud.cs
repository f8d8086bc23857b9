/// <summary>
/// Mud subclass with an empty public constructor and nothing else.
/// </summary>
public class WRAP_Mud : Mud {
    public WRAP_Mud() { }
}
