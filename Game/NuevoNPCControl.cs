using UnityEngine;

/// <summary>
/// Nuevo (New) NPCControl class turns the earlier NPCControl style to a strategy style that
/// we were using for our player behavior. The hope is that moving to a new class will help to encapsulate
/// behavior in strategy patterns that can be combined and exchanged to make new types of NPCs with less
/// typing. A unified state and control can be accomplished in one type of class instead of several classes
/// combined at runtime.
/// </summary>
public abstract class NuevoNPCControl : NuevoCharacterControl, INPCControl
{
	/// <summary>
	/// Time in seconds that the that the cowering strategy will last clientside.
	/// </summary>
	protected const float cowerTimePadding = 10f;
	
	[SerializeField] public bool doThink;
	[SerializeField] public float avoidRadius;
	[SerializeField] public LayerMask avoidLayers;
	[SerializeField] public float chaseLimit;
	[SerializeField] public float chaseZoneRadius;
	[SerializeField] public NpcType npcType;
	[SerializeField] public bool stopAtEdges;
	[SerializeField] public InterChaseVolume chaseLimitVolume;
	[SerializeField] private float cowerTime;
	[SerializeField] public InterEffect effector;
	[SerializeField] public bool needsPose;
	
	private IMovementStrategy _movement;
	private float _detectRadiusSqr;
	[SerializeField] protected AudioSource hitSource;
	[SerializeField] protected AudioClip[] hitSounds;
	public AudioClip[] chaseSounds;

	#region Intrinsic NPC Properties
	/// <summary>
	/// Return a default movement strategy that this NPC should use when all other movement states are inactive.
	/// </summary>
	public abstract IMovementStrategy initialMovement {get;}
	/// <summary>
	/// Number of times per second that the NPC will think and update. Lower values are less CPU-intense, but
	/// will slow the NPC's reaction time to the world around it. 0 will disable the think loop altogether.
	/// </summary>
	[SerializeField]
	public int thinkSamplesPerSecond = 20;
	/// <summary>
	/// Maximum time in seconds that the NPC will be permitted to have trouble reaching its goal before it
	/// reverts to a different logic state.
	/// </summary>
	[SerializeField]
	public float maxBlockedTime = 10f;
	/// <summary>
	/// Radius of this NPC's vision in which the NPC can actively see for hostile elements.
	/// </summary>
	[SerializeField]
	private float _detectRadius = 0.707f;
	/// <summary>
	/// Speed factor controlling the NPC's patrol behavior based on base speed and specialized offsets.
	/// </summary>
	[SerializeField]
	public float patrolSpeedFactor = 1f;
	/// <summary>
	/// Speed factor controlling the NPC's chase behavior based on base speed and specialized offsets.
	/// </summary>
	[SerializeField]
	public float chaseSpeedFactor = 1f;
	/// <summary>
	/// The total time in seconds that attack recovery will occur for when the NPC gets attacked. This is
	/// the strategy used so the NPC can back off from an attack that was applied by an attacker.
	/// </summary>
	[SerializeField]
	public float attackRecoveryTime = 1f;
	[SerializeField]
	public Vector3 attackRecoveryOffset = new Vector3(0f, 0f, 1.5f);
	/// <summary>
	/// The speed multiplier for faster moving behaviors, like chase.
	/// </summary>
	[SerializeField]
	public float speedBoostMultiplier = 2f;
	/// <summary>
	/// The total duration in seconds for the speed boost (multiplier) that will be used.
	/// </summary>
	[SerializeField]
	public float speedBoostDuration = 0.5f;
	#endregion
	
	#region Generic NPC Properties
	/// <summary>
	/// Gets or sets the orientation, which is a normalized measurement designated to determine which direction
	/// the NPC is facing.
	/// </summary>
	/// <value>
	/// The orientation.
	/// </value>
	public float orientation {get;set;}
	
	/// <summary>
	/// Gets the clamped orientation, which is "orientation" that has been mod-wrapped, not clamped, between [0, 1].
	/// </summary>
	/// <value>
	/// The clamped orientation.
	/// </value>
	public float clampedOrientation
	{
		// Despite the name, this goes through MathLib.Clamp01, so the result depends on that
		// helper rather than on a wrap.
		get{ return MathLib.Clamp01(orientation); }
	}
	
	
	/// <summary>
	/// Gets or sets the turn power, which is the factor that determines how quickly the NPC can change direction.
	/// </summary>
	/// <value>
	/// The turn power.
	/// </value>
	public float turnPower{get;set;}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="NuevoNPCControl"/> was in contact with another non-trigger collider.
	/// </summary>
	/// <value>
	/// <c>true</c> if was in contact; otherwise, <c>false</c>.
	/// </value>
	public bool wasInContact{get;set;}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="NuevoNPCControl"/> should not think.
	/// </summary>
	/// <value>
	/// <c>true</c> if should not think; otherwise, <c>false</c>.
	/// </value>
	public bool pauseThinking{get;set;}
	
	/// <summary>
	/// Gets or sets the target player that the NPC has spotted and is actively engaging against.
	/// </summary>
	/// <value>
	/// The target player.
	/// </value>
	public InterPlayer	TargetPlayer	{get;set;}
	
	/// <summary>
	/// Gets or sets the velocity of the NPC.
	/// </summary>
	/// <value>
	/// The velocity.
	/// </value>
	public Vector3 velocity{get; set;}

	/// <summary>
	/// Gets or sets the avoid vector, which is the normalized vector away from obstructions in the world.
	/// </summary>
	/// <value>
	/// The avoid.
	/// </value>
	public Vector3 avoid{get;set;}
	/// <summary>
	/// Gets or sets the direction to use for the NPC's end motion.
	/// </summary>
	/// <value>
	/// The direction.
	/// </value>
	public Vector3 direction{get;set;}
	/// <summary>
	/// Gets or sets the motion that will be used to move the NPC towards its active goal.
	/// </summary>
	/// <value>
	/// The motion.
	/// </value>
	public Vector3 motion{get;set;}
	/// <summary>
	/// Gets or sets the total movement.
	/// </summary>
	/// <value>
	/// The total movement.
	/// </value>
	public Vector3 totalMovement {get;set;}
	public Vector3 desiredDirection{get;set;}

	/// <summary>
	/// Gets or sets the initial location that the NPC was placed at in the world.
	/// </summary>
	/// <value>
	/// The initial location.
	/// </value>
	public Vector3 initialLocation{get;set;}
	/// <summary>
	/// Gets or sets the goal that the NPC should try to accomplish.
	/// </summary>
	/// <value>
	/// The goal.
	/// </value>
	public NpcGoal goal {get;set;}
	/// <summary>
	/// Gets or sets the movement flags, which construct the NPC's current action state in the environment.
	/// </summary>
	/// <value>
	/// The movement flags.
	/// </value>
	public NpcMoveFlags movementFlags{get;set;}
	
	/// <summary>
	/// Gets or sets a value of a possible edge for the NPC to walk off of, if any.
	/// </summary>
	/// <value>
	/// The edge found at.
	/// </value>
	public int edgeFoundAt{get;set;}
	/// <summary>
	/// Gets or sets the time that the NPC has been blocked while trying to reach a goal.
	/// </summary>
	/// <value>
	/// The blocked time.
	/// </value>
	public float blockedTime {get;set;}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="NuevoNPCControl"/> is climb edge found.
	/// </summary>
	/// <value>
	/// <c>true</c> if climb edge found; otherwise, <c>false</c>.
	/// </value>
	public bool climbEdgeFound {get;set;}
	/// <summary>
	/// Gets or sets the last cling entered; that is, the last wall that this NPC was climbing up.
	/// </summary>
	/// <value>
	/// The last cling.
	/// </value>
	public Collider lastCling {get;set;}
	/// <summary>
	/// Gets or sets the stick power, used to determine whether this NPC would like to remain stuck where
	/// it currently is or finish the goal that will make it complete its routine.
	/// </summary>
	/// <value>
	/// The stick power.
	/// </value>
	public float stickPower {get;set;}

	// HACK
	// The NPCHitAnimationStrategy uses this to determine what animation to play for a give creature.
	public AnimType hitAnimationType {get;set;}
	
	public virtual void WasAttacked(InterAttack attack)
	{
		NPCLogicStrategy.WasAttacked(this, attack);
	}
	public virtual void SetEmissionIntensity(float i)
	{
		skinnedMesh.material.SetFloat("_EmissionIntensity", i);
	}
	#endregion
	
	#region Movement
	public IMovementStrategy movement
	{
		get{return _movement;}
		set {
			// Ignores null and re-assigning the current strategy, so Exit and Enter run only on a
			// real change. _movement must already be set, which Awake ensures.
			if(value != null && _movement != value) {
				_movement.Exit(this);
				_movement = value;
				_movement.Enter(this);
			}
		}
	}
	#endregion
	
	public INPCLogicStrategy NPCLogicStrategy
	{
		get{return logicStrategy as INPCLogicStrategy;}
	}
	#region Creavure Awake/Start/Exit Behavior
	protected override void Awake()
	{
		// The goal is created before base.Awake so that anything running during base
		// initialisation finds a non-null goal.
		goal = new NpcGoal(Vector3.zero, MovementMode.Idle, true);
		
		base.Awake();
		IsOperational = true;
		// Caches the square from the serialized radius, since the detectRadius setter is bypassed
		// by serialization. Example: 0.707 gives about 0.5.
		_detectRadiusSqr = detectRadius * detectRadius;
		// Sets the field directly, because the movement setter would call Exit on a null strategy.
		_movement = initialMovement;
		_movement.Enter(this);
	}
	protected override void Start()
	{
		base.Start();
		
		// Read in Start rather than Awake so that placement made after Awake is included.
		initialLocation = this.cachedTransform.position;

		if(doThink) {
			// The int is compared with 0f; a zero rate would make the delay below divide by zero,
			// so the loop is skipped.
			if(thinkSamplesPerSecond == 0f) { MuseLog.LogWarning("Think samples per second is 0; ignoring think loop."); }
			else { StartCoroutine(ThinkLoop()); }
		}
	}
	
	/// <summary>
	/// Nuevo NPCs run a separate think loop (if need be), at a lower rate than once per frame. Try to
	/// heavily utilize this loop for AI memory related "thinking".
	/// </summary>
	private System.Collections.IEnumerator ThinkLoop()
	{
		// Example: 20 samples per second gives a delay of 0.05 s.
		float thinkDelay = 1f / thinkSamplesPerSecond;
		
		// A random initial offset in [0, delay) spreads NPCs spawned together across different
		// frames.
		yield return new WaitForSeconds(Random.value * thinkDelay);
		
		while(true)
		{
			// NPCLogicStrategy is null when the current logic is not an INPCLogicStrategy, so
			// every logic strategy used while thinking must implement it.
			if(ShouldExecute && pauseThinking == false)
			{
				NPCLogicStrategy.Think(this);
			}
			
			yield return new WaitForSeconds(thinkDelay);
		}
	}
	#endregion
	
	#region Enemy Detection Methods
	/// <summary>
	/// Gets or sets the radius of the NPC's vision. Radial detection is the most basic scheme that the
	/// NPC uses to detect if hostile elements are in its vicinity.
	/// </summary>
	/// <value>
	/// The detect radius.
	/// </value>
	public float detectRadius
	{
		get{ return _detectRadius; }
		set
		{
			_detectRadius = value;
			// Keeps the cached square in step with the radius.
			_detectRadiusSqr = value*value;
		}
	}
	/// <summary>
	/// Gets the square of the <see cref="NuevoNPCControl.detectRadius"/> of this NPC.
	/// </summary>
	/// <value>
	/// The square of the detect radius, as per how vector lengths are calculated in Unity.
	/// </value>
	public float detectRadiusSqr { get { return _detectRadiusSqr; } }
	/// <summary>
	/// Gets the slow radius of this NPC.
	/// </summary>
	/// <value>
	/// The slow radius.
	/// </value>
	public float slowRadius { get { return _detectRadius * 1.75f; } }
	/// <summary>
	/// Gets the square of the slow radius of this NPC.
	/// </summary>
	/// <value>
	/// The square of the slow radius, as per how the lengths of vectors are computed.
	/// </value>
	public float slowRadiusSqr { get { return slowRadius * slowRadius; } }
	#endregion
	
	#region Common NPC Strategies
	public virtual INPCLogicStrategy hitStrategy
	{
		get { return HitLogicStrategy<NuevoNPCControl>.Instance; }
	}
	public virtual INPCLogicStrategy attackStrategy
	{
		// Null here means the NPC has no attack; subclasses override this to give one.
		get { return null; }
	}
	public virtual ILogicStrategy attackRecoveryStrategy
	{
		get { return null; }
	}
	public virtual ILogicStrategy chaseLogicStrategy
	{
		get { return null; }
	}
	public virtual INPCLogicStrategy cowerStrategy
	{
		get { return CowerLogicStrategy<NuevoNPCControl>.Instance; }
	}
	public virtual ILogicStrategy postCowerStrategy
	{
		// After cowering, the NPC returns to its initial logic unless a subclass overrides this.
		get { return initialLogic; }
	}
	#endregion
	#region Channel Activation Methods
	public virtual bool IsOperational { get; set; }
	/// <summary>
	/// Lets the subclass implement its own operational logic easily with the NPC prior to updating
	/// the logic state. This is really only used for operational checking of NPC subclasses in very
	/// specific cases.
	/// </summary>
	public virtual void OnPreOperationalLogic() {}
	#endregion
	/// <summary>
	/// Called when this NPC is hit. The hit sound should be implemented here, using either a random
	/// or linear (iterative) scheme to determine which sound to play. Add more sounds to the list
	/// to produce more variety.
	/// </summary>
	public virtual void PlayHitSound()
	{
		Debug.Log("PlayMe");
		// Without a source nothing plays. With an empty list, the source's existing clip is
		// replayed.
		if(hitSource != null)
		{
			if(hitSounds.Length > 0)
			{
				hitSource.clip = hitSounds[Random.Range(0, hitSounds.Length)];
			}
			hitSource.Play();
		}
	}
	/// <summary>
	/// Called when this NPC is scanned and has decided to start chasing after its target.
	/// You can implement a similar sounding as with <see cref="PlayHitSound" />. Clear the "chaseSounds"
	/// array out if this NPC should use the same sounds for both methods.
	/// </summary>
	public virtual void PlayChaseSound()
	{
		Debug.Log("Chase");
		if(hitSource != null)
		{
			// Falls back to whatever clip the source already holds, which may be the last hit
			// sound.
			if(chaseSounds.Length > 0)
			{
				hitSource.clip = chaseSounds[Random.Range(0, chaseSounds.Length)];
			}
			hitSource.Play();
		}
	}
	/// <summary>
	/// Gets the total time that this NPC will cower for after it has been hit. If no
	/// cower time is declared, a value of 0 will be returned by default.
	/// Exists for the purpose of extending the time that any NPC will stay
	/// cowering depending on the difficulty. Tie this into the event "Respawned"
	/// of the <see cref="LevelManager"/> so that the NPC will reset immediately when
	/// the player respawns, at which point this functionality will be useless.
	/// </summary>
	/// <value>
	/// Virtual hook that controls the length of time the NPC will cower for after it
	/// is hit. Base value is passed back if no time is set. If time is set, then the
	/// value is padded by an extra amount specific to a difficulty.
	/// </value>
	public virtual float CowerTime
	{
		get
		{
			float result = cowerTime;
			// No padding, we want no cower strategy to happen unless it is explicitly stated
			if(cowerTime > 0f)
			{
				switch(LevelManager.Instance.CurrentDifficulty)
				{
				// 20 seconds of extra cowering at Easy
				case Difficulty.Easy:default:
					result+= cowerTimePadding;
					goto case Difficulty.Medium;
				// 10 seconds at medium
				case Difficulty.Medium:
					result+= cowerTimePadding;
					break;
				// No extra time at hard
				case Difficulty.Hard: break;
				}
			}
			return result;
		}
	}
}
