/// <summary>
/// CameraControl subclass that adds nothing beyond a public parameterless constructor.
/// </summary>
public class WRAP_CameraControl : CameraControl {
    public WRAP_CameraControl() { }
}
