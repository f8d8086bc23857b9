/// <summary>
/// GaussianGlow subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_GaussianGlow : GaussianGlow {
    public WRAP_GaussianGlow() { }
}
