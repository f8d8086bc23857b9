/*
 * Fall state for the rolly character; when the context's ParseRollTransition returns true, normal
 * fall input handling is skipped for that pass.
 */
using UnityEngine;

public class RollyFallStrategy : FallLogicStrategy<RollyCharacterControl>
{
    public static readonly RollyFallStrategy Instance = new RollyFallStrategy();

    protected RollyFallStrategy()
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
