/*
 * The player's interaction object. It chooses which creavure control is active and tracks health,
 * damage blocking and respawn fades. It turns the objects the player overlaps into states through
 * the state manager. Every Enter and Exit rebuilds those states from the full interaction list.
 * ResizeCharacterController also sweeps the band gained or lost when the player changes height and
 * raises enter or exit events for triggers found there. Creavure switching reads the usable
 * creavures from prefs and the other player from the level manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(CreavureStateManager))]
public class InterPlayer : InterCameraTarget
{
    [SerializeField]
    private MuseBehaviour _graphicsObject;

    /// <summary>
    /// This array is indexed by the Creavure enum value, so its order must match the enum.
    /// </summary>
    [SerializeField]
    private PlayerCharacterControl[] creavureObjects;

    [SerializeField]
    protected Creavure currentCreavure;

    public CreavureStateManager stateManager;
    
    /// <summary>
    /// Holds the frame in which resultForce was last summed, so the force is computed at most once
    /// per frame.
    /// </summary>
    private int lastForceCheck = 0;

    private Vector2 resultForce;

    public Checkpoint checkpoint
    {
        get
        {
            return lastSingleCheckpoint;
        }
    }
    private PlayerCharacterControl currentControl;

    private Checkpoint lastSingleCheckpoint;


    public void SetLastCheckpoint(Checkpoint c)
    {
        lastSingleCheckpoint = c;
    }

    private int health;

    /// <summary>
    /// Damage is 500 per hit, or 1000 for a one-hit kill, so full health survives exactly one
    /// normal hit.
    /// </summary>
    private int maxHealth = 1000;

    private bool blockingDamage;

    public float damageRefractoryTime = 5f;

    public bool BlockingDamage
    {
        get
        {
            return blockingDamage;
        }
        set
        {
            blockingDamage = value;
        }
    }
    /// <summary>
    /// Returns the first interaction of type T whose Act accepts this player. Act is called on each
    /// candidate in list order until one accepts, so a refusal passes the request on to the next
    /// candidate.
    /// </summary>
    public T ActOn<T>() where T : InterObject
    {
        int count = interactingWith.Count;
        for (int i = 0; i < count; i++)
        {
            T casted = interactingWith[i] as T;

            if (casted != null && casted.Act(this))
            {
                return casted;
            }
        }
        return null;
    }

    /// <summary>
    /// NPCs currently threatening this player; only its emptiness is used, to set the locator's
    /// danger flag.
    /// </summary>
    private HashSet<NuevoNPCControl> dangerSet = new HashSet<NuevoNPCControl>();

    public void AddToDangerSet(NuevoNPCControl npc)
    {
        dangerSet.Add(npc);
        EvaluateLocator();
    }

    public void RemoveFromDangerSet(NuevoNPCControl npc)
    {
        dangerSet.Remove(npc);
        EvaluateLocator();
    }
    
    public bool IsActive
    {
        get
        {
            return LevelManager.Instance.ActivePlayer == this;
        }
    }

    public bool IsInactive
    {
        get
        {
            return LevelManager.Instance.InactivePlayer == this;
        }
    }

    private float activationPulseTime = 1f;

    private bool activationPulse;

    private float pulseTimer;

    public Shader opaqueShader;
    public Shader fadeShader;

    public AmbientParticles vanishCloud;
    public ParticleAffector particleControl;

    public float respawnAppearanceDelay = 0.25f;
    public float respawnAppearanceSpeed = 1.5f;

    public void BecameActive()
    {
        EvaluateLocator();
        StartCoroutine(ActivationPulse());
    }
    public void BecameInactive()
    {
        EvaluateLocator();
    }

    /// <summary>
    /// Only the inactive player drives the locator, which is in danger whenever the danger set is
    /// non-empty.
    /// </summary>
    private void EvaluateLocator()
    {
        if (IsInactive && CreavureLocator.Instance != null)
        {
            CreavureLocator.Instance.InDanger = (dangerSet.Count == 0) ? false : true;
        }
    }

    public Rigidbody kinematicRigidbody;

    public void ClearCheckpointEffects()
    {
        stateManager.ClearCheckpointEffects();
    }

    /// <summary>
    /// Environment effects are cleared and then rebuilt from every current interaction, so a state
    /// disappears as soon as its source leaves the list.
    /// </summary>
    public void GetAllStates()
    {
        stateManager.ClearEnvironmentEffects();
        int count = interactingWith.Count;
        for (int i = 0; i < count; i++)
        {
            InterObject inter = interactingWith[i];
            CState state = inter.GetPlayerState();
            if (state != CState.Null)
            {
                stateManager.ActivateState(state);
            }
        }
    }

    #region Health
    /// <summary>
    /// Health is the fraction of maxHealth, for example 500 of 1000 gives 0.5.
    /// </summary>
    public float Health
    {
        get
        {
            return (float)health / (float)maxHealth;
        }
    }

    /// <summary>
    /// This getter also advances pulseTimer by the frame time, so the pulse only progresses while
    /// the getter is read, and faster if it is read more than once per frame.
    /// </summary>
    public float HealthDisplay
    {
        get
        {
            float result = 0;
            if (BlockingDamage)
            {
                // While damage is blocked, the display shows a time-varying noise sum instead of
                // health.
                result = (SimplexNoise.noise(0, 0, Time.time * 9) + 0.05f) * 3f + SimplexNoise.noise(Time.time * 0.25f, 0, 0) * 2f + SimplexNoise.noise(0, Time.time * 3, 0);
            }
            else
            {
                // Full health displays 0.8, and half health displays 0.175.
                result = Health * 1.25f - 0.45f;
            }
            if (activationPulse)
            {
                pulseTimer += Time.deltaTime;
                // The added term is 8·t·(1−t), which is 0 at t=0 and t=1 and peaks at 2 at t=0.5
                // seconds.
                result += (-4 * (pulseTimer - 1) * pulseTimer) * 2;
            }
            return result;
        }
    }

    /// <summary>
    /// Hits are ignored while damage is blocked. A surviving hit starts the refractory period that
    /// blocks further damage for damageRefractoryTime seconds.
    /// </summary>
    public void ApplyDamage(bool oneHitKill)
    {
        if (BlockingDamage)
        {
            return;
        }

        int damage = oneHitKill ? 1000 : 500;

        health -= damage;

        // From full health, one normal hit leaves 500 and a second hit reaches 0, which logs a
        // death sample and asks the level manager to respawn characters.
        if (health <= 0)
        {
			VisualizationLog.Record("Deaths", new VisualizerSample3D(position));
        	LevelManager.Instance.RespawnCharacters(true, this);
        }
        else
        {
        	currentControl.soundManager.Play(SoundType.Hit);
            StartCoroutine("BlockDamage");
        }
    }

    /// <summary>
    /// If the other player is coupled, it is switched to its fall strategy. The fade coroutine is
    /// restarted by name so a respawn in progress starts over.
    /// </summary>
    public void Respawn(bool animate)
    {
        InterPlayer other = LevelManager.Instance.GetOtherPlayer(this);
        if (other != null)
        {
            PlayerCharacterControl ctrl = other.CurrentControl;
            if (ctrl != null && ctrl.InState(MState.Coupled))
            {
                ctrl.SetExternalLogicStrategy(ctrl.fallStrategy);
            }
        }

        StopCoroutine("FadeIn");
        StartCoroutine("FadeIn", animate);
    }


    /// <summary>
    /// With animate, the cloud emits and the mesh switches to the fade shader at fade 0 for 0.9
    /// seconds before the control respawns. After respawnAppearanceDelay the fade rises to 1 at
    /// respawnAppearanceSpeed per second, about 0.67 seconds at the default 1.5. The opaque shader
    /// is restored at the end in both cases.
    /// </summary>
    private IEnumerator FadeIn(bool animate)
    {
        float inv = 0;
        if (animate)
        {
            if (vanishCloud)
            {
                vanishCloud.emit = true;
            }

            CurrentControl.skinnedMesh.material.shader = fadeShader;
            CurrentControl.skinnedMesh.material.SetFloat("_Fade", 0);
            yield return new WaitForSeconds(0.9f);
        }

        BlockingDamage = true;
        CurrentControl.Respawn();
        // RestoreHealth also clears BlockingDamage again.
        RestoreHealth();

        if (animate)
        {  
            yield return new WaitForSeconds(respawnAppearanceDelay);
            while (inv <= 1)
            {
                CurrentControl.skinnedMesh.material.SetFloat("_Fade", inv);
                inv += Time.deltaTime * respawnAppearanceSpeed;
                yield return 0;
            }
            if (vanishCloud)
            {
                vanishCloud.emit = false;
            }
        }

        CurrentControl.skinnedMesh.material.shader = opaqueShader;
    }

    public void RestoreHealth()
    {
        // The celebrate sound plays only when health was below maximum and a control exists. The
        // null check lets this run before any control has been chosen, as in Awake.
        if (health != maxHealth && currentControl != null)
        {
            currentControl.soundManager.Play(SoundType.Celebrate);
        }

        health = maxHealth;
        BlockingDamage = false;
    }

    #endregion

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = MuseColor.white;

        Vector3 a, b;
        a = b = lrs;
        b.y += heightDiff;
        Gizmos.DrawLine(a, b);

        a = b = rrs;
        b.y += heightDiff;
        Gizmos.DrawLine(a, b);
    }

    /// <summary>
    /// Resizes both the kinematic capsule and the character controller, with their centres at half
    /// the new height. It then casts rays upward at the front and back edges through the band
    /// between the two heights. Trigger objects found there receive exit events when shrinking and
    /// enter events when growing. Finally the player's states are rebuilt.
    /// </summary>
    public void ResizeCharacterController(float newHeight)
    {
        CapsuleCollider capsule = kinematicRigidbody.collider as CapsuleCollider;
        CharacterController cc = characterController;
        Transform trans = cc.transform;
        float oldHeight = cc.height;
        float radius = cc.radius;
        bool shrink = newHeight < oldHeight;


        var center = new Vector3(0, newHeight / 2, 0);
        heightDiff = MathLib.Abs(newHeight - oldHeight);
        capsule.height = newHeight;
        capsule.center = center;
        cc.height = newHeight;
        cc.center = center;

        Vector3 pos = trans.position;
        // Rays start at the lower of the two heights and span their difference. For example, going
        // from height 2 to 1 starts them 1 unit above the transform and casts 1 unit up.
        pos.y += MathLib.Min(oldHeight, newHeight);
        Vector3 lr = pos;
        lr.z -= radius;
        Vector3 rr = pos;
        rr.z += radius;
        lrs = lr;
        rrs = rr;

        if (heightDiff > 0)
        {
            var lrC = Physics.RaycastAll(lr, MathLib.V3Up, heightDiff, MusePhysicsManager.Instance.GetLayerCollisionMask(cc.gameObject.layer));
            var rrC = Physics.RaycastAll(rr, MathLib.V3Up, heightDiff, MusePhysicsManager.Instance.GetLayerCollisionMask(cc.gameObject.layer));

            // The set removes duplicates, so a trigger hit by both rays gets one event.
            sweepResultSet.Clear();

            int count = lrC.Length;
            for (int i = 0; i < count; i++)
            {
                RaycastHit hit = lrC[i];
                if (hit.collider.isTrigger)
                {
                    var interactive = InterObject.GetInteractive(hit.collider);
                    if (interactive != null)
                    {
                        sweepResultSet.Add(interactive);
                    }
                }
            }

            count = rrC.Length;
            for (int i = 0; i < count; i++)
            {
                RaycastHit hit = rrC[i];
                if (hit.collider.isTrigger)
                {
                    var interactive = InterObject.GetInteractive(hit.collider);
                    if (interactive != null)
                    {
                        sweepResultSet.Add(interactive);
                    }
                }
            }
            if (sweepResultSet.Count > 0)
            {
                if (shrink)
                {
                    foreach (var interactive in sweepResultSet)
                    {
                        // OnTriggerExit and OnTriggerEnter keep their own guards, so triggers not
                        // recorded, or already recorded, are skipped.
                        OnTriggerExit(interactive.cachedCollider);
                    }
                }
                else
                {
                    foreach (var interactive in sweepResultSet)
                    {
                        OnTriggerEnter(interactive.cachedCollider);
                    }
                }
            }
        }
        GetAllStates();
    }

    private ICollection<InterObject> sweepResultSet = new HashSet<InterObject>();

    /// <summary>
    /// These positions and the height difference are kept only for the gizmo lines.
    /// </summary>
    private Vector3 lrs;  //debug
    private Vector3 rrs;  //debug

    private float heightDiff; //debug

    /// <summary>
    /// During the refractory period, the locator is forced into danger if this is the inactive
    /// player. Afterwards the flag is re-evaluated from the danger set.
    /// </summary>
    protected IEnumerator BlockDamage()
    {
        blockingDamage = true;
        if (IsInactive)
        {
            CreavureLocator.Instance.InDanger = true;
        }

        yield return new WaitForSeconds(damageRefractoryTime);
        EvaluateLocator();
        blockingDamage = false;
    }

    /// <summary>
    /// Starts the display pulse and resets its timer; the pulse ends after activationPulseTime
    /// seconds.
    /// </summary>
    protected IEnumerator ActivationPulse()
    {
        activationPulse = true;
        pulseTimer = 0f;
        yield return new WaitForSeconds(activationPulseTime);
        activationPulse = false;
    }

    protected override void Awake()
    {
        base.Awake();
        RestoreHealth();
    }

    /// <summary>
    /// Stays -1 if the current creavure is not among the usable ones, and then the next creavure
    /// chosen is the first usable one.
    /// </summary>
    private int currentCreavureIndex = -1;

    private Creavure[] validCreavures;

    /// <summary>
    /// Finds the current creavure's index in the usable list from prefs.
    /// </summary>
    protected virtual void Start()
    {
        validCreavures = PrefsDB.GetUsableCreavures();
        int count = validCreavures.Length;
        for (int i = 0; i < count; i++)
        {
            if (validCreavures[i] == CurrentCreavure)
            {
                currentCreavureIndex = i;
                break;
            }
        }
    }

    private int nextCreavureIndex;
    private Creavure nextCreavure;

    public Vector2 EnvironmentForce
    {
        get
        {
            if (stateManager.currentState.eForce)
            {
                // Sums the forces of all overlapping InterForce objects once per frame and returns
                // the cached sum for later reads in the same frame. When the force state is not
                // active, zero is returned.
                if (lastForceCheck != Time.frameCount)
                {
                    lastForceCheck = Time.frameCount;
                    resultForce = Vector2.zero;
                    int count = interactingWith.Count;
                    for (int i = 0; i < count; i++)
                    {
                        InterForce force = interactingWith[i] as InterForce;
                        if (force != null)
                        {
                            resultForce += force.force;
                        }
                    }
                }
                return resultForce;
            }
            else
            {
                return Vector2.zero;
            }
        }
    }

    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        CurrentControl.OnControllerColliderHit(hit);
    }

    private bool canSubsitute = false;

    /// <summary>
    /// Picks the next usable creavure after the current one, skipping the other player's creavure.
    /// The answer is cached until a substitution happens. For example, with three usable creavures
    /// and index 2, the next index is 0, or 1 if the other player uses creavure 0. With a single
    /// usable creavure the next one equals the current, so this returns false.
    /// </summary>
    public bool CanSubstitute()
    {
        if (!canSubsitute)
        {
            nextCreavureIndex = (currentCreavureIndex + 1) % validCreavures.Length;
            nextCreavure = validCreavures[nextCreavureIndex];
            InterPlayer other = LevelManager.Instance.GetOtherPlayer(this);
            if (other != null && other.CurrentCreavure == nextCreavure)
            {
                nextCreavureIndex = (nextCreavureIndex + 1) % validCreavures.Length;
                nextCreavure = validCreavures[nextCreavureIndex];
            }
            canSubsitute = CurrentCreavure != nextCreavure;
        }
        return canSubsitute;
    }

    /// <summary>
    /// Acts only after CanSubstitute has returned true, and it resets the cache so the next call
    /// chooses again.
    /// </summary>
    public void SubstituteForNextCreavure()
    {
        if (canSubsitute)
        {
            currentCreavureIndex = nextCreavureIndex;
            CurrentCreavure = nextCreavure;
            CurrentControl.Reset();
            canSubsitute = false;
        }
    }

	/// <summary>
	/// Activates or deactivates only the control matching the current creavure's enum value.
	/// </summary>
	public void ActiveControl(bool isActive){
		if (isActive)
		creavureObjects[(int)currentCreavure].Activate();
		else
		creavureObjects[(int)currentCreavure].Deactivate();
		
	}
    public Creavure CurrentCreavure
    {
        get
        {
            return currentCreavure;
        }
        set
        {
            currentCreavure = value;
            // All controls are deactivated first, so exactly the chosen one stays active and
            // becomes CurrentControl.
            for (int i = 0, len = creavureObjects.Length; i < len; ++i)
            {
                creavureObjects[i].Deactivate();
            }
            currentControl = creavureObjects[(int)currentCreavure];
            currentControl.Activate();
        }
    }

    public int PlayerNumber { get; set; }

    public MuseBehaviour graphicsObject
    {
        get
        {
            return _graphicsObject;
        }
    }

    public PlayerCharacterControl CurrentControl
    {
        get
        {
            return currentControl;
        }
    }

    public CreavureTypeData TypeData
    {
        get
        {
            return CurrentControl.typeData;
        }
    }

    public CharacterAnimationManager CharacterAnimationManager
    {
        get
        {
            return CurrentControl.animations;
        }
    }

    /// <summary>
    /// States are rebuilt after the base handling, when the list already includes or excludes the
    /// object.
    /// </summary>
    protected override void Enter(InterObject inter)
    {
        base.Enter(inter);
        GetAllStates();
    }

    protected override void Exit(InterObject inter)
    {
        base.Exit(inter);
        GetAllStates();
    }
}
