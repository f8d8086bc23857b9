/*
 * Grounded state for the glidey character: entering calls ResetGlideGrounded on the context, and
 * each input pass calls AttemptToTransitionToCarrying before the normal grounded input handling.
 */
using UnityEngine;

public class GlideyGroundedStrategy : GroundedLogicStrategy<GlideyCharacterControl>
{
    public static readonly GlideyGroundedStrategy Instance = new GlideyGroundedStrategy();

    protected GlideyGroundedStrategy()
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
