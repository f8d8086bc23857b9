/*
 * Jump state for the rolly character; a true result from ParseRollTransition replaces the normal
 * jump input handling for that pass.
 */
using UnityEngine;

public class RollyJumpStrategy : JumpLogicStrategy<RollyCharacterControl>
{
	public static readonly RollyJumpStrategy Instance = new RollyJumpStrategy();

	protected RollyJumpStrategy()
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
