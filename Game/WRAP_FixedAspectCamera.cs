/// <summary>
/// FixedAspectCamera subclass that adds nothing beyond an empty constructor.
/// </summary>
public class WRAP_FixedAspectCamera : FixedAspectCamera {
    public WRAP_FixedAspectCamera() { }
}
