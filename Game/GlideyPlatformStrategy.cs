/*
 * Platform state for the glidey character: entry calls ResetGlideGrounded after the base entry,
 * and each input pass calls AttemptToTransitionToCarrying before the platform's own input
 * handling.
 */
using UnityEngine;

public class GlideyPlatformStrategy : PlatformLogicStrategy<GlideyCharacterControl>
{
    public static readonly GlideyPlatformStrategy Instance = new GlideyPlatformStrategy();

    protected GlideyPlatformStrategy()
    {
    }

    public override void Enter(GlideyCharacterControl context)
    {
        base.Enter(context);
        context.ResetGlideGrounded();
    }

    public override void ParseInput(GlideyCharacterControl context)
    {
        context.AttemptToTransitionToCarrying();
        base.ParseInput(context);
    }
}
