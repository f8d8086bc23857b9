/// <summary>
/// CreavureTypeData subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_CreavureTypeData : CreavureTypeData {
    public WRAP_CreavureTypeData() { }
}
