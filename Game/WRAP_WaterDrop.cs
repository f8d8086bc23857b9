/// <summary>
/// WaterDrop subclass that adds nothing beyond a public parameterless constructor.
/// </summary>
public class WRAP_WaterDrop : WaterDrop {
    public WRAP_WaterDrop() { }
}
