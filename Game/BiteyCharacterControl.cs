/*
 * Binds two playable characters to their movement-state strategies. Each strategy slot returns a
 * shared singleton instance. Some are generic strategies closed over the character type, and
 * others are written for that character, so code that holds a PlayerCharacterControl can ask for a
 * slot without knowing the concrete character. The auto-properties hold per-character state that
 * persists across frames: the active bite, its release frame and kick flag for one character, and
 * the fall start frame, glide counter, glide flags and partner player for the other.
 */
using UnityEngine;

public class BiteyCharacterControl : PlayerCharacterControl {

    public override IPlayerLogicStrategy climbStrategy { get { return ClimbLogicStrategy<BiteyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy fallStrategy { get { return FallLogicStrategy<BiteyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy groundedStrategy { get { return GroundedLogicStrategy<BiteyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy jumpStrategy { get { return JumpLogicStrategy<BiteyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy platformStrategy { get { return PlatformLogicStrategy<BiteyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy checkpointObjectionStrategy { get { return CheckpointObjectionStrategy<BiteyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy ledgeStrategy { get { return BiteyLedgeStrategy.Instance; } }
    public override IPlayerLogicStrategy vineStrategy { get { return BiteyVineStrategy.Instance; } }
    public override IPlayerLogicStrategy scriptedSequenceStrategy { get { return ScriptedSequenceStrategy<BiteyCharacterControl>.Instance; } }

    [SerializeField]
    public VineManager tailVineManager = null;

    /// <summary>
    /// A new array is built on every read, so no caller can change the list another caller sees; it
    /// lists the ledge, bite, vine and climb strategies in that order.
    /// </summary>
    protected override IPlayerLogicStrategy[] DefaultTransitions {
        get {
            return new IPlayerLogicStrategy[] {
                BiteyLedgeStrategy.Instance,
                BiteLogicStrategy.Instance,
                BiteyVineStrategy.Instance,
                ClimbLogicStrategy<BiteyCharacterControl>.Instance
            };
        }
    }

    public InterBitePoint activeBite { get; set; }
    public int biteReleaseFrame { get; set; }
    public bool biteKickApplied { get; set; }
    /// <summary>
    /// Reads through activeBite, so it can only be used while a bite is set; with activeBite null
    /// the access throws.
    /// </summary>
    public Transform biteLocator { get { return activeBite.bitePointLocator; } }
}

public class GlideyCharacterControl : PlayerCharacterControl {

    public override IPlayerLogicStrategy climbStrategy { get { return ClimbLogicStrategy<GlideyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy jumpStrategy { get { return GlideyJumpStrategy.Instance; } }
    public override IPlayerLogicStrategy fallStrategy { get { return GlideyFallStrategy.Instance; } }
    public override IPlayerLogicStrategy groundedStrategy { get { return GlideyGroundedStrategy.Instance; } }
    public override IPlayerLogicStrategy ledgeStrategy { get { return GlideyLedgeStrategy.Instance; } }
    public override IPlayerLogicStrategy platformStrategy { get { return GlideyPlatformStrategy.Instance; } }
    public override IPlayerLogicStrategy vineStrategy { get { return GlideyVineStrategy.Instance; } }
    public override IPlayerLogicStrategy checkpointObjectionStrategy { get { return CheckpointObjectionStrategy<GlideyCharacterControl>.Instance; } }
    public override IPlayerLogicStrategy scriptedSequenceStrategy { get { return ScriptedSequenceStrategy<GlideyCharacterControl>.Instance; } }

    [SerializeField]
    public ScriptableCurve glideCurve = null;

    [SerializeField]
    public float glideVelocity = 1.5f;

    public void ResetGlideGrounded() { groundedSinceLastGlide = true; }

    /// <summary>
    /// Acts only when the character is not already coupled and the Special button is held. If
    /// CoupledDecorator allows it, the current fall strategy is wrapped in a newly created
    /// decorator, not a shared instance, and installed as the external logic strategy.
    /// </summary>
    public void AttemptToTransitionToCarrying() {
        if ( !InState( MState.Coupled ) && inputDriver.GetButton( GameInput.Action.Special ) ) {
            if ( CoupledDecorator.StaticCanTransition( this ) ) {
                SetExternalLogicStrategy( new CoupledDecorator( fallStrategy ) );
            }
        }
    }

    public int fallStartFrame { get; set; }
    public bool readyToGlide { get; set; }
    public float glideCounter { get; set; }
    public bool jumpUpInGlide { get; set; }
    public bool groundedSinceLastGlide { get; set; }
    public InterPlayer otherPlayer { get; set; }
    /// <summary>
    /// Like biteLocator, this dereferences otherPlayer, so otherPlayer must be assigned before it
    /// is read.
    /// </summary>
    public PlayerCharacterControl otherControl { get { return otherPlayer.CurrentControl; } }
}
