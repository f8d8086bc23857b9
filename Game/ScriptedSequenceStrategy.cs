/// <summary>
/// Freezes the player for a scripted sequence. Enter zeroes velocity and hides the mesh when
/// hideMesh is set, and Exit shows it again. FixedUpdate is empty, so no input, physics, attack or
/// transition is evaluated while this strategy runs. CanTransition always succeeds.
/// </summary>
public class ScriptedSequenceStrategy<ContextT> : PlayerLogicStrategy<ContextT> where ContextT: PlayerCharacterControl
{
	public static readonly ScriptedSequenceStrategy<ContextT> Instance = new ScriptedSequenceStrategy<ContextT>();
	protected ScriptedSequenceStrategy()	{	}

	public override MState stateFlags {
		get {
			return MState.Animation;
		}
	}

	public override void CalculateHorizontalMovement (ContextT context)
	{
		// Every try to Ignore physics
	}

	public override void Enter (ContextT context)
	{
		base.Enter (context);
		context.horizontalVelocity = 0;
		context.verticalForce = 0;
		context.skinnedMesh.enabled = !context.hideMesh;
	}

	public override void Exit (ContextT context)
	{
		base.Exit (context);
		context.skinnedMesh.enabled = true;		
	}

	public override void FixedUpdate (ContextT context)
	{
		// DO NOTHING, DO NOT TRANSITION.
	}

	public override bool CanTransition (ContextT context)
	{
		return true;
	}

	public override bool CanAttack (ContextT context)
	{
		return false;
	}
}
