/*
 * Wraps another player strategy so extra behaviour can sit on top of it. Every callback is
 * forwarded to the wrapped strategy unless a subclass overrides it, while state flags and name
 * combine both layers. The hooks InnerStrategyEntered and InnerStrategyExited run right after the
 * inner strategy's own Enter and Exit. TransitionInternal swaps the wrapped strategy in place, but
 * only when all of the new strategy's flags lie within the mask given at construction.
 */
using UnityEngine;

public abstract class PlayerLogicDecorator<ContextT> : PlayerLogicStrategy<ContextT>, ILogicDecorator, ILogicDecorator<ContextT> where ContextT : PlayerCharacterControl
{
	/// <summary>
	/// The currently wrapped strategy; after construction it is replaced only by
	/// TransitionInternal.
	/// </summary>
	protected PlayerLogicStrategy<ContextT> innerStrategy;

	/// <summary>
	/// Mask of state flags this decorator may wrap, tested by CanEncapsulate.
	/// </summary>
	private MState validEncapsulations;

	public PlayerLogicDecorator(IPlayerLogicStrategy inner, MState validEncapsulations)
	{
		// A strategy built for another context type fails this cast, so construction throws
		// instead of keeping a null inner strategy.
		innerStrategy = inner as PlayerLogicStrategy<ContextT>;
		if (innerStrategy == null)
		{
			Debug.LogError("Cast to generic type failed!");
			throw new System.ArgumentException("Could not cast the strategy");
		}
		this.validEncapsulations = validEncapsulations;
	}

	public virtual MState decoratingStateFlag => MState.None;

	/// <summary>
	/// Combines the decorator's own flag with the inner flags. For example, a decorator whose flag
	/// is Roll, wrapping a Grounded strategy, reports Roll | Grounded.
	/// </summary>
	public override MState stateFlags => decoratingStateFlag | innerStrategy.stateFlags;

	/// <summary>
	/// Builds the decorator's name, then " + ", then the inner strategy's name.
	/// </summary>
	public override string Name => base.Name + " + " + innerStrategy.Name;

	public PlayerLogicStrategy<ContextT> InnerStrategy => innerStrategy;

	protected MState ValidEncapsulations => validEncapsulations;

	/// <summary>
	/// Hook called after the inner strategy exits, both when the decorator exits and when
	/// TransitionInternal swaps the inner strategy.
	/// </summary>
	protected virtual void InnerStrategyExited(ContextT context)
	{
	}

	protected virtual void InnerStrategyEntered(ContextT context)
	{
	}

	public override void ApplyGravity(ContextT context, float amount)
	{
		innerStrategy.ApplyGravity(context, amount);
	}

	public override void ApplyExternalForce(ContextT context)
	{
		innerStrategy.ApplyExternalForce(context);
	}

	public override void CalculateHorizontalMovement(ContextT context)
	{
		innerStrategy.CalculateHorizontalMovement(context);
	}

	public override float CalculateTargetVelocity(ContextT context)
	{
		return innerStrategy.CalculateTargetVelocity(context);
	}

	public override void CalculateVerticalForce(ContextT context)
	{
		innerStrategy.CalculateVerticalForce(context);
	}

	public override bool CanAttack(ContextT context)
	{
		return innerStrategy.CanAttack(context);
	}

	public override bool CanTransition(ContextT context)
	{
		return innerStrategy.CanTransition(context);
	}

	public override void ClampTransformProperties(ContextT context)
	{
		innerStrategy.ClampTransformProperties(context);
	}

	/// <summary>
	/// The inner Enter runs first so the hook sees the state the inner strategy has just set up.
	/// </summary>
	public override void Enter(ContextT context)
	{
		innerStrategy.Enter(context);
		InnerStrategyEntered(context);
	}

	public override void EndCrouch(ContextT context)
	{
		innerStrategy.EndCrouch(context);
	}

	public override bool EvaluateSubstitution(ContextT context)
	{
		return innerStrategy.EvaluateSubstitution(context);
	}

	public override void EvaluateTransitions(ContextT context)
	{
		innerStrategy.EvaluateTransitions(context);
	}

	public override IPlayerLogicStrategy EvaluateJump(ContextT context)
	{
		return innerStrategy.EvaluateJump(context);
	}

	public override void Exit(ContextT context)
	{
		innerStrategy.Exit(context);
		InnerStrategyExited(context);
	}

	public override IPlayerLogicStrategy FinishEvaluation(ContextT context)
	{
		return innerStrategy.FinishEvaluation(context);
	}

	public override float GetMovementSpeedFactor(ContextT context)
	{
		return innerStrategy.GetMovementSpeedFactor(context);
	}

	public override void HitGround(ContextT context, ControllerColliderHit hit)
	{
		innerStrategy.HitGround(context, hit);
	}

	public override void LateralCollision(ContextT context)
	{
		innerStrategy.LateralCollision(context);
	}

	public override void ParseInput(ContextT context)
	{
		innerStrategy.ParseInput(context);
	}

	public override void RigidBodyDidCollide(ContextT context, Collision col)
	{
		innerStrategy.RigidBodyDidCollide(context, col);
	}

	public override bool ShouldSwitchPlayer(ContextT context)
	{
		return innerStrategy.ShouldSwitchPlayer(context);
	}

	public override void StartCrouch(ContextT context)
	{
		innerStrategy.StartCrouch(context);
	}

	public override void TopCollision(ContextT context)
	{
		innerStrategy.TopCollision(context);
	}

	public override void UpdateGraphics(ContextT context, bool interpolate)
	{
		innerStrategy.UpdateGraphics(context, interpolate);
	}

	public override void UpdateRigidbody(ContextT context)
	{
		innerStrategy.UpdateRigidbody(context);
	}

	public bool CanEncapsulate(MState state)
	{
		// True only when every flag in state is also in the mask. For example, a mask of Fall |
		// Grounded accepts Fall or Fall | Grounded but rejects Fall | Roll.
		return (state & ValidEncapsulations) == state;
	}

	public bool CanEncapsulate(IPlayerLogicStrategy strategy)
	{
		return CanEncapsulate(strategy.stateFlags);
	}

	public void TransitionInternal(NuevoCharacterControl context, IPlayerLogicStrategy newStrategy)
	{
		// Entry point for callers holding the base context type; it casts the context and forwards
		// to the typed overload.
		TransitionInternal(context as ContextT, newStrategy);
	}

	public void TransitionInternal(ContextT context, IPlayerLogicStrategy newStrategy)
	{
		// Type and mask are both checked before the current inner strategy is touched, so a
		// rejected call throws and leaves the current inner strategy in place.
		PlayerLogicStrategy<ContextT> playerLogicStrategy = newStrategy as PlayerLogicStrategy<ContextT>;
		if (playerLogicStrategy == null)
		{
			throw new System.ArgumentException("newStrategy must be of the proper type and not null!");
		}
		if (!CanEncapsulate(newStrategy))
		{
			throw new System.ArgumentException("Decorator not valid to encapsulate given state!");
		}
		// The old inner strategy exits and its hook runs before the field is replaced, then the
		// new one enters followed by its hook. The decorator itself neither exits nor enters
		// again.
		innerStrategy.Exit(context);
		InnerStrategyExited(context);
		innerStrategy = playerLogicStrategy;
		innerStrategy.Enter(context);
		InnerStrategyEntered(context);
	}
}
