/// <summary>
/// CameraZone subclass with only an empty constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_CameraZone : CameraZone {
    public WRAP_CameraZone() { }
}
