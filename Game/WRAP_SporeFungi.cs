/// <summary>
/// SporeFungi subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_SporeFungi : SporeFungi {
    public WRAP_SporeFungi() { }
}
