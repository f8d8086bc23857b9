/*
 * Ledge state for the glidey character that calls ResetGlideGrounded on the context after the base
 * ledge entry runs.
 */
using UnityEngine;

public class GlideyLedgeStrategy : LedgeLogicStrategy<GlideyCharacterControl>
{
    public static readonly GlideyLedgeStrategy Instance = new GlideyLedgeStrategy();

    protected GlideyLedgeStrategy()
    {
    }

    public override void Enter(GlideyCharacterControl context)
    {
        base.Enter(context);
        context.ResetGlideGrounded();
    }
}
