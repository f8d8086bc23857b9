/*
 * Each fixed step only clears the accumulated force and applies gravity, so no goal-driven
 * steering or movement runs.
 */
using UnityEngine;

public class NonOperationalLogicStrategy<ContextT> : NPCLogicStrategy<ContextT>
    where ContextT : NuevoNPCControl
{
	public NonOperationalLogicStrategy() : base()
    {
    }

    public override void FixedUpdate(ContextT context)
    {
        // Reset per frame accumulation
        context.ResetForce();
        context.ApplyGravity();
    }
}
