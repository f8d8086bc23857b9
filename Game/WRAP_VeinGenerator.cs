/// <summary>
/// VeinGenerator subclass with only an empty public constructor and nothing else.
/// </summary>
public class WRAP_VeinGenerator : VeinGenerator {
    public WRAP_VeinGenerator() { }
}
