/// <summary>
/// InterVine subclass whose Awake override defers entirely to the base Awake.
/// </summary>
public class WRAP_InterVine : InterVine {
    public WRAP_InterVine() { }
    protected override void Awake() {
        base.Awake();
    }
}
