/// <summary>
/// Adds rolling to a rolly strategy whose flags lie within Fall | Grounded | Platform | Grabbed.
/// Entering shrinks the controller to crouch size, sets the roll animation and plays a sound.
/// Exiting restores the size, disables the attack zone and plays a sound before the inner strategy
/// exits, and every inner swap clears queued animation transitions. While rolling, jumps are
/// ignored, crouch calls do nothing and speed uses rollSpeedFactor. The attack zone is active only
/// above attackVelocity, and pressing Special, if EvaluateCrouchToStand allows, sets the fall
/// strategy. StaticCanTransition requires no crouch and current flags within mask 8217.
/// </summary>
public class RollDecorator : PlayerLogicDecorator<RollyCharacterControl>
{
	private const MState ValidCoupledEncapsulations = MState.Fall | MState.Grounded | MState.Platform | MState.Grabbed;

	public override MState decoratingStateFlag => MState.Roll;

	public RollDecorator(IPlayerLogicStrategy inner)
		: base(inner, MState.Fall | MState.Grounded | MState.Platform | MState.Grabbed)
	{
	}

	public override void Enter(RollyCharacterControl context)
	{
		base.Enter(context);
		context.animationStrategy = RollAnimationStrategy.Instance;
		context.ResizeCharacterController(crouching: true);
		context.soundManager.Play(SoundType.RollUp);
	}

	public override void Exit(RollyCharacterControl context)
	{
		context.ResizeCharacterController(crouching: false);
		context.attackZone.active = false;
		context.soundManager.Play(SoundType.UnRoll);
		base.Exit(context);
	}

	protected override void InnerStrategyEntered(RollyCharacterControl context)
	{
		base.InnerStrategyEntered(context);
		context.ClearQueuedAnimationTransition();
	}

	public override IPlayerLogicStrategy EvaluateJump(RollyCharacterControl context)
	{
		return null;
	}

	public override void UpdateGraphics(RollyCharacterControl context, bool interpolate)
	{
		base.UpdateGraphics(context, interpolate);
	}

	public override void ParseInput(RollyCharacterControl context)
	{
		context.attackZone.active = context.absoluteHorizontalVelocity > context.attackVelocity;
		if (context.inputDriver.GetButtonDownFixed(GameInput.Action.Special) && EvaluateCrouchToStand(context))
		{
			context.SetExternalLogicStrategy(context.fallStrategy);
		}
		else
		{
			base.ParseInput(context);
		}
	}

	public override float GetMovementSpeedFactor(RollyCharacterControl context)
	{
		return context.rollSpeedFactor;
	}

	public override bool CanTransition(RollyCharacterControl context)
	{
		return StaticCanTransition(context);
	}

	public override void StartCrouch(RollyCharacterControl context)
	{
	}

	public override void EndCrouch(RollyCharacterControl context)
	{
	}

	public static bool StaticCanTransition(RollyCharacterControl context)
	{
		if (!context.crouching)
		{
			return (8217 & (int)context.playerLogicStrategy.stateFlags) == (int)context.playerLogicStrategy.stateFlags;
		}
		return false;
	}
}
