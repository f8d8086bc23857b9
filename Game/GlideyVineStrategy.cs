/*
 * Vine state for the glidey character that calls ResetGlideGrounded on the context after the base
 * vine entry has run.
 */
using UnityEngine;

public class GlideyVineStrategy : VineLogicStrategy<GlideyCharacterControl>
{
    public static readonly GlideyVineStrategy Instance = new GlideyVineStrategy();

    protected GlideyVineStrategy()
    {
    }

    public override void Enter(GlideyCharacterControl context)
    {
        base.Enter(context);
        context.ResetGlideGrounded();
    }
}
