/// <summary>
/// CameraActiveRegion subclass whose Awake override defers entirely to the base Awake.
/// </summary>
public class WRAP_CameraActiveRegion : CameraActiveRegion {
    public WRAP_CameraActiveRegion() { }
    protected override void Awake() {
        base.Awake();
    }
}
