/*
 * Final state for a finished trout boss: entry plays the sad animation and the cry sound.
 */
using UnityEngine;

public class TroutSadStrategy : TroutLogicStrategy {

    public TroutSadStrategy() {

    }

    public static readonly TroutSadStrategy Instance = new TroutSadStrategy();

    public override void Enter(TroutCharacterControl context) {
        base.Enter(context);
        context.animations.PlayAnimation(AnimType.Sad);
        context.cry.Play();
    }
}
