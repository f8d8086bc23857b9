/// <summary>
/// SimplexNoise subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_SimplexNoise : SimplexNoise {
    public WRAP_SimplexNoise() { }
}
