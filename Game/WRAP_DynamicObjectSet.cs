/// <summary>
/// DynamicObjectSet subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_DynamicObjectSet : DynamicObjectSet {
    public WRAP_DynamicObjectSet() { }
}
