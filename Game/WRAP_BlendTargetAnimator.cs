/// <summary>
/// BlendTargetAnimator subclass with a public empty constructor and no behaviour of its own.
/// </summary>
public class WRAP_BlendTargetAnimator : BlendTargetAnimator {
    public WRAP_BlendTargetAnimator() {}
}
