/// <summary>
/// NpcController subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_NpcController : NpcController {
    public WRAP_NpcController() { }
}
