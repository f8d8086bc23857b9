using UnityEngine;

/// <summary>
/// This implementation of the Coupled MState currently is envisiaged to only be used
/// in GlideyCharacterControl, because the only other HEC is a WallJumpStrategy
/// which is already restrictive to Glidey.
/// 
/// This decorator only chooses to function on the permissive spectrum that it does becauese
/// the (rationally) only strategies in which Glidey will not be able to couple
/// are Wall-jumping (WallJumpStrategy is used as an immediate decorator over this one)
/// and Glide (rather, while in glide, it will just appropriately functino partially with a locked
/// controller). 
/// </summary>
public class CoupledDecorator : PlayerLogicDecorator<GlideyCharacterControl> {
	private const MState ValidCoupledEncapsulations = MState.Fall | MState.Jump | MState.Glide | MState.Grounded | MState.Platform;

	/// <summary>
	/// Only these inner states can be wrapped by the coupled state.
	/// </summary>
	public CoupledDecorator (IPlayerLogicStrategy inner) : base(inner, MState.Fall | MState.Jump | MState.Glide | MState.Grounded | MState.Platform) { }

	public override MState decoratingStateFlag {
		get {
			return MState.Coupled;
		}
	}
	
	public override void Enter (GlideyCharacterControl context)
	{
		// The other player is hidden and disabled while carried, and the controller doubles in
		// height to hold both.
		InterPlayer otherPlayer = context.otherPlayer = LevelManager.Instance.InactivePlayer;
		otherPlayer.characterController.gameObject.active = false;
		otherPlayer.CurrentControl.enabled = false;
		otherPlayer.ClearAllInteractions();
		context.ResizeCharacterController(PlayerCharacterControl.DEFAULT_HEIGHT * 2f);
		context.MoveControllerTo(otherPlayer.characterController.transform.position);
		context.playerObject.ClearAllInteractions();
		base.Enter (context);
	}
	
	public override void Exit (GlideyCharacterControl context)
	{
		InterPlayer otherPlayer = context.otherPlayer;
		// The carried player is put back at the shared position and starts falling.
		otherPlayer.characterController.transform.position = context.characterController.transform.position;
		IPlayerLogicStrategy newOtherStrategy;
		newOtherStrategy = otherPlayer.CurrentControl.fallStrategy;
		otherPlayer.CurrentControl.SetExternalLogicStrategy(newOtherStrategy);
		otherPlayer.characterController.gameObject.active = true;
		otherPlayer.CurrentControl.enabled = true;
		otherPlayer.ClearAllInteractions();
		context.graphicsOffset = Vector3.zero;
		context.ResizeCharacterController(PlayerCharacterControl.DEFAULT_HEIGHT);
		// Moving to the graphics position drops the controller at the carry or ride point where
		// the pair was drawn.
		context.MoveControllerTo(context.graphicsObject.position);
		context.playerObject.ClearAllInteractions();
		base.Exit (context);
	}

	protected override void InnerStrategyEntered (GlideyCharacterControl context)
	{
		base.InnerStrategyEntered (context);
		context.otherPlayer.CurrentControl.animationStrategy = context.nextAnimationStrategy;
		context.animationStrategy = CoupledAnimationStrategy.Instance;
	}

	public override void UpdateGraphics (GlideyCharacterControl context, bool interpolate)
	{
		context.otherControl.CopyJumpData(context);
		context.otherControl.CopyMovementData(context);
		context.otherPlayer.graphicsObject.eulerAngles = context.graphicsObject.eulerAngles;
		context.otherPlayer.characterController.transform.position = context.characterController.transform.position;
		// The carried character's graphics follow the carrier through the grounded strategy's
		// interpolation.
		GroundedLogicStrategy<PlayerCharacterControl>.Instance.UpdateGraphics(context.otherControl, interpolate);
		// ^ This should use the Glidey's point of reference (Inheirits Parent's control)
		Vector3 relevantOffset = context.InState(MState.Glide) ? context.otherControl.glideyCarryPoint.position : context.otherControl.glideyRidePoint.position;
		// The carrier is drawn at the carry point while gliding, otherwise at the ride point.
		context.graphicsOffset = relevantOffset - context.characterController.transform.position;
		base.UpdateGraphics (context, interpolate);
	}

	public override void ParseInput (GlideyCharacterControl context)
	{
		// Special uncouples instead of attacking.
		if (context.inputDriver.GetButtonDownFixed (GameInput.Action.Special)) {
			context.SetExternalLogicStrategy(context.fallStrategy);
		} else {
			base.ParseInput(context);
		}
	}

	public override bool CanTransition (GlideyCharacterControl context)
	{
		return StaticCanTransition(context);
	}

	public override bool EvaluateSubstitution (GlideyCharacterControl context)
	{
		return false;
	}

	public override bool ShouldSwitchPlayer (GlideyCharacterControl context)
	{
		// Switching players is turned off while coupled.
		return false;
	}

	public override void StartCrouch (GlideyCharacterControl context) {}
	public override void EndCrouch (GlideyCharacterControl context) {}
	
	public static bool StaticCanTransition(GlideyCharacterControl context) {
		bool outcome = false;
		if (LevelManager.Instance.InactivePlayer == null) {
			return false;
		}
		PlayerCharacterControl otherControl = LevelManager.Instance.InactivePlayer.CurrentControl;
		// Coupling needs the other player grounded, not rolling and not blocking damage.
		if (otherControl != null && otherControl.InState (MState.Grounded) && !otherControl.InState(MState.Roll) && !otherControl.playerObject.BlockingDamage) {
			float distance = (context.characterController.transform.position - otherControl.grabCarryPoint.position).sqrMagnitude;
			// Compared squared, so this is a reach of 2 units.
			if (distance <= 4) {
				outcome = true;
			}
		}
		return outcome;
	}
}
