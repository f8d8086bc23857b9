/// <summary>
/// Animation state that rewinds the rock-throw animation and blends it to full weight, so every
/// entry plays it from the start.
/// </summary>
public class TroutThrowAnimation : TroutAnimationStrategy {
	protected TroutThrowAnimation () { }

    public static readonly TroutThrowAnimation Instance = new TroutThrowAnimation();

    public override void Enter(TroutCharacterControl context) {
        base.Enter(context);
        context.animations.RewindAnimation(AnimType.GTRockThrow);
        context.animations.BlendAnimation(AnimType.GTRockThrow, 1f, 1f);
    }
}
