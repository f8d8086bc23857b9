/// <summary>
/// TwoStageGlow subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_TwoStageGlow : TwoStageGlow {
    public WRAP_TwoStageGlow() { }
}
