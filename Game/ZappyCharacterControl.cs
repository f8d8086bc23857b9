/// <summary>
/// The Zappy player character, which has no type-specific behaviour of its own. Every strategy it
/// supplies is the generic implementation closed over ZappyCharacterControl. Reset runs the base
/// reset, which returns the character to the fall strategy and faces it forward, and then turns the
/// attack zone off. That way a reset during an attack does not leave an active hit zone behind.
/// </summary>
public class ZappyCharacterControl : PlayerCharacterControl
{
	public override IPlayerLogicStrategy climbStrategy
	{
		get
		{
			return ClimbLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy fallStrategy
	{
		get
		{
			return FallLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy groundedStrategy
	{
		get
		{
			return GroundedLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy jumpStrategy
	{
		get
		{
			return JumpLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy platformStrategy
	{
		get
		{
			return PlatformLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy ledgeStrategy
	{
		get
		{
			return LedgeLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy vineStrategy
	{
		get
		{
			return VineLogicStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy checkpointObjectionStrategy
	{
		get
		{
			return CheckpointObjectionStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy scriptedSequenceStrategy
	{
		get
		{
			return ScriptedSequenceStrategy<ZappyCharacterControl>.Instance;
		}
	}

	public override void Reset()
	{
		base.Reset();
		this.attackZone.active = false;
	}
}
