/// <summary>
/// InterLedge subclass whose Awake override only calls the base Awake.
/// </summary>
public class WRAP_InterLedge : InterLedge {
    public WRAP_InterLedge() { }
    protected override void Awake() {
        base.Awake();
    }
}
