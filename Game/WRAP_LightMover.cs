/// <summary>
/// LightMover subclass whose behaviour all comes from LightMover itself.
/// </summary>
public class WRAP_LightMover : LightMover {
    public WRAP_LightMover() { }
}
