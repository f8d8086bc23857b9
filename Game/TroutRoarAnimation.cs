/// <summary>
/// Animation state that blends the trout's angry animation to full weight on entry.
/// </summary>
public class TroutRoarAnimation : TroutAnimationStrategy {
    protected TroutRoarAnimation () { }
    
    public static readonly TroutRoarAnimation Instance = new TroutRoarAnimation();

    public override void Enter(TroutCharacterControl context) {
        base.Enter(context);
        context.animations.BlendAnimation(AnimType.GTAngry, 1f, 1f);
    }
}
