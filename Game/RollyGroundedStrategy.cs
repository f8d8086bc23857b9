/*
 * Grounded state for the rolly character that calls ParseRollTransition first and runs grounded
 * input handling only when that call returns false.
 */
using UnityEngine;

public class RollyGroundedStrategy : GroundedLogicStrategy<RollyCharacterControl>
{
    public static readonly RollyGroundedStrategy Instance = new RollyGroundedStrategy();

    protected RollyGroundedStrategy()
    {
    }

    public override void ParseInput(RollyCharacterControl context)
    {
        if (!context.ParseRollTransition())
        {
            base.ParseInput(context);
        }
    }
}
