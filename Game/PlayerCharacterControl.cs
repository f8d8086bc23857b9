/*
 * Abstract base for the player characters, holding the movement, ground, climb, vine and platform
 * state that logic and animation strategies read and write through the context they receive.
 * Subclasses supply the concrete strategy singletons. The fall strategy is the initial logic and
 * is where Respawn, Throw, Reset and EndScriptedSequence all send the character. Strategies read
 * input through inputDriver, which falls back to the null driver unless this is the active,
 * non-respawning player. StartAttack starts attackStartTimer, DoAttack enables the attack zone and
 * starts attackEndTimer, and StopAttack disables the zone and resets both timers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
public abstract class PlayerCharacterControl : NuevoCharacterControl
{
	public const float DEFAULT_HEIGHT = 1.5f;
	/// <summary>
	/// Indexed by the integer value of a Handedness. NextClimbHand keeps that value at 0 or 1, so
	/// lookups stay within these two entries.
	/// </summary>
	private static AnimType[] climbAnimations = new AnimType[]
	{
		AnimType.SpikeClimbL,
		AnimType.SpikeClimbR
	};
	[SerializeField]
	public InterPlayer playerObject;
	public CreavureDataUniversal universalData;
	[SerializeField]
	public GameObject attackZone;
	[SerializeField]
	protected Transform _grabCarryPoint;
	[SerializeField]
	public AnimType inactiveIdleAnimation;
	[SerializeField]
	public AnimType[] idleAnimations;
	public Transform glideyRidePoint;
	public Transform glideyCarryPoint;
	public CharacterFootprints footprints;

	public CreavureTypeData typeData;

	public CameraTarget _cameraTarget;

	/// <summary>
	/// Built in Awake from DefaultTransitions, so it is null before Awake runs. It is exposed only
	/// through the read-only wrapper below, which shares this list and so reflects any change made
	/// to it.
	/// </summary>
	private List<IPlayerLogicStrategy> _validTransitions;

	private IList<IPlayerLogicStrategy> _transitionsReadonlyRepresentation;

	/// <summary>
	/// Created empty in Awake. EnqueueIdleAnimation adds entries and restarts the idle timers.
	/// </summary>
	private Queue<AnimType> _idleAnimationQueue;

	public bool respawning;

	public bool objectOnGrounded;

	private ColorHSV startingColor;

	private float _groundAngle;

	private InterWallSpike _backingActiveSpike;

	/// <summary>
	/// The hand of the last footstep sound. AnimationSoundFootstep uses it to drop repeated events
	/// for the same hand.
	/// </summary>
	private Handedness lastStep;

	/// <summary>
	/// Set to the horizontal speed of the most recent throw, then lowered by maxAerialVelocity as
	/// the character slows down.
	/// </summary>
	private float throwModifiedTrimLimit;

	public abstract IPlayerLogicStrategy climbStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy fallStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy jumpStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy groundedStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy ledgeStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy platformStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy scriptedSequenceStrategy
	{
		get;
	}

	public abstract IPlayerLogicStrategy checkpointObjectionStrategy
	{
		get;
	}

	public override IAnimationStrategy initialAnimation
	{
		get
		{
			return IdleAnimationStrategy<PlayerCharacterControl>.Instance;
		}
	}

	public override ILogicStrategy initialLogic
	{
		get
		{
			return this.fallStrategy;
		}
	}

	public virtual IPlayerLogicStrategy vineStrategy
	{
		get
		{
			return VineLogicStrategy<PlayerCharacterControl>.Instance;
		}
	}

	public IList<IPlayerLogicStrategy> validTransitions
	{
		get
		{
			return this._transitionsReadonlyRepresentation;
		}
	}

	public bool attacking
	{
		get;
		set;
	}

	public bool ResetInterpolation
	{
		get;
		set;
	}

	public IPlayerAnimationStrategy playerAnimationStrategy
	{
		get
		{
			return base.animationStrategy as IPlayerAnimationStrategy;
		}
	}

	public bool stillGrounded
	{
		get;
		set;
	}

	public bool boundaryFlag
	{
		get;
		set;
	}

	public bool crouching
	{
		get;
		set;
	}

	public float turnTarget
	{
		get;
		set;
	}

	public float turnSpeed
	{
		get;
		set;
	}

	public bool jumpBroken
	{
		get;
		set;
	}

	public float jumpDuration
	{
		get;
		set;
	}

	public float lastColliderHitFixedTime
	{
		get;
		set;
	}

	public bool fallingWithoutJumping
	{
		get;
		set;
	}

	/// <summary>
	/// True only when turnTarget is exactly 0, and facingBackward only at exactly 180. For any
	/// other turn target both are false, so InputForward and InputBackwards both return false.
	/// </summary>
	public bool facingForward
	{
		get
		{
			return this.turnTarget == 0f;
		}
	}

	public bool facingBackward
	{
		get
		{
			return this.turnTarget == 180f;
		}
	}

	/// <summary>
	/// Maps screen direction onto facing. When facing forward, right counts as forward; when facing
	/// backward (180), left counts as forward.
	/// </summary>
	public bool InputForward
	{
		get
		{
			bool result = false;
			if (this.facingForward)
			{
				result = this.inputDriver.DirRight;
			}
			if (this.facingBackward)
			{
				result = this.inputDriver.DirLeft;
			}
			return result;
		}
	}

	public bool InputBackwards
	{
		get
		{
			bool result = false;
			if (this.facingForward)
			{
				result = this.inputDriver.DirLeft;
			}
			if (this.facingBackward)
			{
				result = this.inputDriver.DirRight;
			}
			return result;
		}
	}

	public bool backsliding
	{
		get;
		set;
	}

	public float targetVelocity
	{
		get;
		set;
	}

	public float horizontalVelocity
	{
		get;
		set;
	}

	public float absoluteHorizontalVelocity
	{
		get
		{
			return MathLib.Abs(this.horizontalVelocity);
		}
	}

	public float verticalForce
	{
		get;
		set;
	}

	public virtual bool ShouldTakeDamage
	{
		get
		{
			return true;
		}
	}

	public Vector3 groundNormal
	{
		get;
		set;
	}

	/// <summary>
	/// The setter also caches the cosine, converting degrees to radians first. For example, a 60
	/// degree angle stores a groundAngleCos of 0.5.
	/// </summary>
	public float groundAngle
	{
		get
		{
			return this._groundAngle;
		}
		set
		{
			this._groundAngle = value;
			this.groundAngleCos = Mathf.Cos(this._groundAngle * 0.0174532924f);
		}
	}

	public bool hideMesh
	{
		get;
		set;
	}

	public GameObject inContactWith
	{
		get;
		set;
	}

	public Rigidbody contactingRigidbody
	{
		get;
		set;
	}

	public float groundAngleCos
	{
		get;
		private set;
	}

	public Vector3 groundForwardVector
	{
		get;
		set;
	}

	public Vector3 groundDownhillVector
	{
		get;
		set;
	}

	public float groundStickPower
	{
		get;
		set;
	}

	public GameObject groundedOn
	{
		get;
		set;
	}

	public InterLedge activeLedge
	{
		get;
		set;
	}

	public bool ledgeGrabbing
	{
		get;
		set;
	}

	public bool ledgeClimbing
	{
		get;
		set;
	}

	public InterSpikeRegion spikeRegion
	{
		get;
		set;
	}

	public InterWallSpike activeSpike
	{
		get
		{
			return this._backingActiveSpike;
		}
		set
		{
			this._backingActiveSpike = value;
		}
	}

	public InterWallSpike nextSpike
	{
		get;
		set;
	}

	public Vector3 collisionPoint
	{
		get;
		set;
	}

	public bool isCollide
	{
		get;
		set;
	}

	public bool firstSpike
	{
		get;
		set;
	}

	public bool climbing
	{
		get;
		set;
	}

	public Vector3 climbStartPosition
	{
		get;
		set;
	}

	public float climbDirection
	{
		get;
		set;
	}

	public bool climbingUp
	{
		get
		{
			// A climbDirection of zero counts as climbing up, so exactly one of climbingUp and
			// climbingDown is true.
			return this.climbDirection >= 0f;
		}
	}

	public bool climbingDown
	{
		get
		{
			return this.climbDirection < 0f;
		}
	}

	public Rigidbody kinematicRigidbody
	{
		get
		{
			return this.playerObject.kinematicRigidbody;
		}
	}

	/// <summary>
	/// Left and right climb animations are needed only when the animation set has no single
	/// SpikeClimb animation.
	/// </summary>
	public bool spikeClimbHandednessMatters
	{
		get
		{
			return !this.animations.Supports(AnimType.SpikeClimb);
		}
	}

	public Handedness currentSpikeHandedness
	{
		get;
		set;
	}

	public float vineKickPower
	{
		get;
		set;
	}

	public VineContext activeVineContext
	{
		get;
		set;
	}

	public VineManager activeVine
	{
		get;
		set;
	}

	public VineManager lastVine
	{
		get;
		set;
	}

	public float vineSwingPower
	{
		get;
		set;
	}

	public float vineClimbSpeed
	{
		get;
		set;
	}

	public GameObject activePlatform
	{
		get;
		set;
	}

	public GameObject nextPlatform
	{
		get;
		set;
	}

	public Vector3 nextPlatformPoint
	{
		get;
		set;
	}

	public Vector3 debugRigidbodyDiff
	{
		get;
		set;
	}

	public Vector3 platformVelocity
	{
		get;
		set;
	}

	public SeeSawLogBehaviour currentSeeSaw
	{
		get;
		set;
	}

	public float interpVal
	{
		get;
		set;
	}

	public Vector3 interpLastPosition
	{
		get;
		set;
	}

	public Vector3 interpLastVelocity
	{
		get;
		set;
	}

	public Vector3 interpNextPosition
	{
		get;
		set;
	}

	public Vector3 graphicsOffset
	{
		get;
		set;
	}

	public Vector3 movementInput
	{
		get;
		set;
	}

	public Vector3 worldMomentum
	{
		get;
		set;
	}

	public bool IdleFlavorPlaying
	{
		get;
		set;
	}

	public AnimType idleFlavor
	{
		get;
		set;
	}

	public CreavureStateManager states
	{
		get
		{
			return this.playerObject.stateManager;
		}
	}

	public bool IsActivePlayer
	{
		get
		{
			return this.playerObject == LevelManager.Instance.ActivePlayer;
		}
	}

	public InputDriver nonBlockingInputDriver
	{
		get
		{
			// Unlike inputDriver, this one does not mask input while attacking. It only requires
			// the active, non-respawning player.
			return (this.IsActivePlayer && !this.respawning) ? MuseInput.Instance[1] : MuseInput.Instance.nullDriver;
		}
	}

	public InputDriver inputDriver
	{
		get
		{
			// Real input is returned only when the player is active and not respawning, and is not
			// in an attack whose type data masks input while attacking. Otherwise the null driver
			// is returned.
			return (!this.attacking || !this.playerObject.TypeData.inputMaskedWhileAttacking) && (!this.respawning && this.IsActivePlayer) ? MuseInput.Instance[1] : MuseInput.Instance.nullDriver;
		}
	}

	/// <summary>
	/// The respawning flag guards against re-entry and makes both input drivers return the null
	/// driver while the character is moved to its checkpoint restore point. It also zeroes momentum
	/// and velocities, forces the fall strategy and clears interactions.
	/// </summary>
	public void Respawn()
	{
		if (!this.respawning)
		{
			this.respawning = true;
			this.characterController.transform.position = this.playerObject.checkpoint.GetRestorePoint(this.playerObject.PlayerNumber);
			this.worldMomentum = MathLib.V3Zero;
			this.horizontalVelocity = 0f;
			this.verticalForce = 0f;
			this.SetExternalLogicStrategy(this.fallStrategy);
			this.playerObject.ClearAllInteractions();
			this.respawning = false;
		}
	}

	public void ObjectAtCheckpoint()
	{
		this.objectOnGrounded = true;
	}

	public void AddToDangerSet(NuevoNPCControl npc)
	{
		this.playerObject.AddToDangerSet(npc);
	}

	public void RemoveFromDangerSet(NuevoNPCControl npc)
	{
		this.playerObject.RemoveFromDangerSet(npc);
	}

	/// <summary>
	/// DefaultTransitions reads the subclass's abstract strategy properties, so those must be
	/// usable during Awake. The collider starts at standing height.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.groundStickPower = 2f;
		this.vineKickPower = 10f;
		this._validTransitions = new List<IPlayerLogicStrategy>(this.DefaultTransitions);
		this._transitionsReadonlyRepresentation = this._validTransitions.AsReadOnly();
		this._idleAnimationQueue = new Queue<AnimType>();
		this.ResizeCharacterController(false);
	}

	protected override void Start()
	{
		base.Start();
		if (this.skinnedMesh != null)
		{
			// The starting emission colour is captured here so that the EmissionIntensity setter
			// scales the original brightness, not a value it has already changed.
			this.startingColor = (ColorHSV)this.skinnedMesh.material.GetColor("_Emission");
			this.skinnedMesh.material.SetColor("_RimLightColor", LevelManager.CurrentLevel.rimLightColor);
		}
		if (this.attackZone != null)
		{
			this.attackZone.active = false;
		}
	}

	public void HaltTo(Vector3 position)
	{
		this.characterController.transform.position = position;
		this.verticalForce = 0f;
		this.horizontalVelocity = 0f;
	}

	public virtual void Activate()
	{
		this.turnTarget = this.graphicsObject.eulerAngles.y;
		this.cachedGameObject.SetActiveRecursively(true);
		if (this.attackZone != null)
		{
			this.attackZone.active = false;
		}
	}

	public virtual void Deactivate()
	{
		this.cachedGameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// When an inner transition is requested and the current logic is a decorator that can wrap the
	/// next strategy, the change happens inside the decorator, which stays in place. Every other
	/// case uses the base transition.
	/// </summary>
	protected override void PerformStrategyTransition()
	{
		ILogicDecorator logicDecorator = this._logic as ILogicDecorator;
		if (this._innerTransition && logicDecorator != null)
		{
			if (logicDecorator.CanEncapsulate(this.nextPlayerStrategy))
			{
				logicDecorator.TransitionInternal(this, this.nextPlayerStrategy);
			}
			else
			{
				base.PerformStrategyTransition();
			}
		}
		else
		{
			base.PerformStrategyTransition();
		}
	}

	/// <summary>
	/// The getter reports the HSV value of the current emission colour, or 0 with no mesh. The
	/// setter multiplies the starting value. For example, a starting v of 0.8 and a value of 0.5
	/// set v to 0.4, keeping the starting hue and saturation.
	/// </summary>
	public float EmissionIntensity
	{
		get
		{
			float result = 0f;
			if (this.skinnedMesh != null)
			{
				result = this.skinnedMesh.material.GetColor("_Emission").GetHSVValueComponent();
			}
			return result;
		}
		set
		{
			if (this.skinnedMesh != null)
			{
				ColorHSV value2 = new ColorHSV(this.startingColor.h, this.startingColor.s, value * this.startingColor.v);
				this.skinnedMesh.material.SetColor("_Emission", (Color)value2);
			}
		}
	}

	public void RigidBodyDidCollide(Collision col)
	{
		this.playerLogicStrategy.RigidBodyDidCollide(this, col);
	}

	public void BeginScriptedSequence()
	{
		this.BeginScriptedSequence(true);
	}

	/// <summary>
	/// The strategy is assigned only if it is not already active, so a repeat call only updates
	/// hideMesh.
	/// </summary>
	public void BeginScriptedSequence(bool hideMesh)
	{
		this.hideMesh = hideMesh;
		if (this.logicStrategy != this.scriptedSequenceStrategy)
		{
			this.logicStrategy = this.scriptedSequenceStrategy;
		}
	}

	/// <summary>
	/// Returns to falling only if the scripted sequence is still the active strategy. The mesh is
	/// unhidden either way.
	/// </summary>
	public void EndScriptedSequence()
	{
		if (this.logicStrategy == this.scriptedSequenceStrategy)
		{
			this.logicStrategy = this.fallStrategy;
		}
		this.hideMesh = false;
	}

	public void Throw(Vector2 throwPower)
	{
		this.Throw(throwPower, true);
	}

	public void Throw(Vector2 throwPower, bool forceDetach)
	{
		// The 2D throw maps x to the z (horizontal) axis and y to vertical, with no x component.
		this.Throw(new Vector3(0f, throwPower.y, throwPower.x), forceDetach);
	}

	public void Throw(Vector3 throwPower)
	{
		this.Throw(throwPower, true);
	}

	/// <summary>
	/// With forceDetach the fall strategy is set through SetExternalLogicStrategy; otherwise the
	/// logicStrategy property is assigned directly. The trim limit is taken after
	/// horizontalVelocity is set, so it equals the absolute throw speed.
	/// </summary>
	public void Throw(Vector3 throwPower, bool forceDetach)
	{
		if (forceDetach)
		{
			this.SetExternalLogicStrategy(this.fallStrategy);
		}
		else
		{
			this.logicStrategy = this.fallStrategy;
		}
		this.horizontalVelocity = throwPower.z;
		this.throwModifiedTrimLimit = this.absoluteHorizontalVelocity;
		this.verticalForce = throwPower.y;
	}

	public void ResizeCharacterController(bool crouching)
	{
		// Crouching uses a height of 0.5; standing uses 1.5, the same value as DEFAULT_HEIGHT.
		this.ResizeCharacterController((!crouching) ? 1.5f : 0.5f);
	}

	public void ResizeCharacterController(float height)
	{
		this.playerObject.ResizeCharacterController(height);
	}

	public virtual void StartAttack()
	{
		this.attacking = true;
		this.playerAnimationStrategy.StartAttackAnimation(this, 2f);
		this.timers["attackStartTimer"].Start(this.playerObject.TypeData.attackOffsetSeconds);
	}

	/// <summary>
	/// Besides enabling the hit zone, this cancels any idle flavour animation and resets the idle
	/// end timer before playing the attack sounds.
	/// </summary>
	public virtual void DoAttack()
	{
		if (this.attackZone != null)
		{
			this.attackZone.active = true;
		}
		this.timers["attackEndTimer"].Start(this.playerObject.TypeData.attackDurationSeconds);
		this.IdleFlavorPlaying = false;
		this.timers["idleEndTimer"].Reset();
		this.soundManager.Play(SoundType.Attack);
		this.soundManager.Play(SoundType.AttackNoise);
	}

	public virtual void StopAttack()
	{
		if (this.attackZone != null)
		{
			this.attackZone.active = false;
		}
		this.attacking = false;
		this.timers["attackEndTimer"].Reset();
		this.timers["attackStartTimer"].Reset();
		this.playerAnimationStrategy.StopAttackAnimation(this, 4f);
	}

	public virtual void Reset()
	{
		this.SetExternalLogicStrategy(this.fallStrategy);
		this.graphicsObject.eulerAngles = MathLib.V3Zero;
		this.turnTarget = 0f;
	}

	/// <summary>
	/// A footstep sounds and leaves a print only while grounded, moving at 0.05 or more, and on a
	/// different hand from the last step.
	/// </summary>
	private void AnimationSoundFootstep(Handedness h)
	{
		if (this.logicStrategy == this.groundedStrategy && this.absoluteHorizontalVelocity >= 0.05f && h != this.lastStep)
		{
			this.soundManager.PlayFootstep(h);
			if (footprints)
			{
				footprints.CreatePrint(h, this.groundNormal);
			}
			this.lastStep = h;
		}
	}

	public void NextClimbHand()
	{
		// Toggles between the two handedness values 0 and 1.
		this.currentSpikeHandedness = (Handedness)((int)(this.currentSpikeHandedness + 1) % 2);
	}

	public AnimType GetSpikeClimbAnimForHand()
	{
		return this.GetSpikeClimbAnimForHand(this.currentSpikeHandedness);
	}

	public AnimType GetSpikeClimbAnimForHand(Handedness handedness)
	{
		return climbAnimations[(int)handedness];
	}

	/// <summary>
	/// Expects the current logic strategy to implement IPlayerLogicStrategy; otherwise the cast
	/// yields null.
	/// </summary>
	public bool InState(MState state)
	{
		return (this.logicStrategy as IPlayerLogicStrategy).IsState(state);
	}

	public void Turn(float turnTarget, bool fast)
	{
		(this.logicStrategy as IPlayerLogicStrategy).Turn(this, (!fast) ? this.typeData.normalTurnSpeed : this.typeData.fastTurnSpeed, turnTarget);
	}

	/// <summary>
	/// The getter has a side effect: the trim limit only ratchets down to the current speed, and
	/// the result never drops below airSpeed. For example, with a throw at 12 and an airSpeed of 6,
	/// slowing to 9 lowers the cap to 9. Once the speed falls below 6, the cap stays at 6.
	/// </summary>
	public float maxAerialVelocity
	{
		get
		{
			this.throwModifiedTrimLimit = MathLib.Min(this.throwModifiedTrimLimit, this.absoluteHorizontalVelocity);
			return MathLib.Max(this.typeData.airSpeed, this.throwModifiedTrimLimit);
		}
	}
	
	public void CopyJumpData(PlayerCharacterControl other)
	{
		this.jumpBroken = other.jumpBroken;
		this.jumpDuration = other.jumpDuration;
		this.fallingWithoutJumping = other.fallingWithoutJumping;
	}

	/// <summary>
	/// Copies the collision flags along with velocity, so the receiving character also inherits the
	/// other one's contact state.
	/// </summary>
	public void CopyMovementData(PlayerCharacterControl other)
	{
		this.horizontalVelocity = other.horizontalVelocity;
		this.verticalForce = other.verticalForce;
		this._collisionFlags = other._collisionFlags;
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		// White marks walkable slopes up to 45 degrees and red steeper ones. The contact sphere is
		// drawn only while a collision is flagged.
		if (this.groundAngle <= 45f)
		{
			Gizmos.color = Color.white;
		}
		else
		{
			Gizmos.color = Color.red;
		}
		if (this.isCollide)
		{
			Gizmos.DrawSphere(this.collisionPoint, 0.1f);
		}
	}

	public Transform grabCarryPoint
	{
		get
		{
			return this._grabCarryPoint;
		}
	}

	public IPlayerLogicStrategy playerLogicStrategy
	{
		get
		{
			return this.logicStrategy as IPlayerLogicStrategy;
		}
	}

	public IPlayerLogicStrategy lastPlayerStrategy
	{
		get
		{
			return this.LastStrategy as IPlayerLogicStrategy;
		}
	}

	public IPlayerLogicStrategy nextPlayerStrategy
	{
		get
		{
			return this.nextStrategy as IPlayerLogicStrategy;
		}
	}

	public Queue<AnimType> idleAnimationQueue
	{
		get
		{
			return this._idleAnimationQueue;
		}
	}

	/// <summary>
	/// Feeds _validTransitions in Awake in the order ledge, vine, climb. Overrides change the
	/// initial transition set.
	/// </summary>
	protected virtual IPlayerLogicStrategy[] DefaultTransitions
	{
		get
		{
			return new IPlayerLogicStrategy[]
			{
				this.ledgeStrategy,
				this.vineStrategy,
				this.climbStrategy
			};
		}
	}

	/// <summary>
	/// Each request restarts idleStartTimer at one second and resets idleEndTimer, so quick
	/// successive requests push the idle start back.
	/// </summary>
	public void EnqueueIdleAnimation(AnimType animation)
	{
		this.idleAnimationQueue.Enqueue(animation);
		MuseLog.Log("Asking " + base.name + " to idle " + animation + " soon.");
		this.timers["idleStartTimer"].Start(1f);
		this.timers["idleEndTimer"].Reset();
	}
}
