/// <summary>
/// CameraTarget subclass whose behaviour all comes from CameraTarget itself.
/// </summary>
public class WRAP_CameraTarget : CameraTarget {
    public WRAP_CameraTarget() { }
}
