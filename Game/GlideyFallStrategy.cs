/*
 * Fall state for the glidey character that watches for a jump press made after the fall began and,
 * when the glide speed check passes, switches to the glide strategy before running normal fall
 * input.
 */
using UnityEngine;

public class GlideyFallStrategy : FallLogicStrategy<GlideyCharacterControl>
{
    private const string FALL_GLIDE_TIMER = "glideyFallTimer";

    private const float FALL_GLIDE_TIME = 0.5f;

    public static readonly GlideyFallStrategy Instance = new GlideyFallStrategy();

    protected GlideyFallStrategy()
    {
    }

    public override void Enter(GlideyCharacterControl context)
    {
        base.Enter(context);
        // Stores the frame the fall began so a jump press that was already down before falling
        // cannot start a glide.
        context.fallStartFrame = Time.frameCount;
        context.timers[FALL_GLIDE_TIMER].Start(0.5f);
    }

    public override void ParseInput(GlideyCharacterControl context)
    {
        // Jump must be held now, and its press must have happened on a frame later than the fall
        // start.
        context.readyToGlide = (context.inputDriver.GetButton(GameInput.Action.Jump) && context.inputDriver.GetButtonDownFrame(GameInput.Action.Jump) > context.fallStartFrame);
        if (context.readyToGlide && GlideLogicStrategy.Instance.CanTransition(context))
        {
            context.logicStrategy = GlideLogicStrategy.Instance;
        }
        base.ParseInput(context);
    }
}
