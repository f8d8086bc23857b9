/*
 * Base character controller that drives behaviour through swappable logic and animation strategy
 * objects. In each update phase it calls the current logic strategy, then the post hook of the
 * previous one, and afterwards applies any queued logic change. A change requested with interrupt
 * during a phase is applied at once and aborts the phase by throwing StateChangedException; the
 * phase loop catches it and reruns with the new strategy. Animation changes are queued and applied
 * before each frame's animation step. Movement goes through a controller or a raw position shift,
 * and the resulting collision flags feed the grounded checks.
 */
using UnityEngine;

/// <summary>
/// Awake fetches the sound manager with GetComponent, and this attribute guarantees the component
/// is present.
/// </summary>
[RequireComponent(typeof(CharacterSoundManager))]
public abstract class NuevoCharacterControl : ManagedCode 
{
	[SerializeField] protected CharacterController _characterController;
	[SerializeField] protected MuseCharacterController _museCharacterController;
	[SerializeField] protected CharacterAnimationManager _animations;
	[SerializeField] protected AnimationCallbackRouter _animCallbacks;
	[SerializeField] private MuseBehaviour _graphicsObject;
	[SerializeField] public SkinnedMeshRenderer skinnedMesh;

	// transient datamembers
	protected bool 		_evaluating;
	protected bool		_interrupted;
	protected NamedTimers _timers;
	protected CollisionFlags _collisionFlags;
	protected CharacterSoundManager _soundManager;
	/// <summary>
	/// Time.time of the last logic transition, read by timeInLogicState.
	/// </summary>
	protected float logicStateTransitionTime;

	protected IAnimationStrategy _animation;
	protected IAnimationStrategy _nextAnimation;
    protected ILogicStrategy _logic;
	protected ILogicStrategy _nextLogic;
	/// <summary>
	/// Strategy that was active before the latest transition; its Post hooks run after the current
	/// strategy in every phase.
	/// </summary>
	protected ILogicStrategy _lastLogic;
	protected bool _innerTransition;

    public Vector3 accumulatedForce { get; set; }
	public bool wasGrounded { get; set; }
    public bool turning { get; set; }
    public Vector3 lastPosition { get; set; }

    public MuseBehaviour graphicsObject { get { return _graphicsObject; } }

	public virtual IAnimationStrategy initialAnimation { get { return IdleAnimationStrategy<NuevoCharacterControl>.Instance; } }
	public abstract ILogicStrategy initialLogic { get; }
	
	public void ResetForce()
	{
		accumulatedForce = MathLib.V3Zero;
	}

	
	/// <summary>
	/// Adds 28 units of downward force per call, and the force keeps accumulating until ResetForce
	/// clears it.
	/// </summary>
	public void ApplyGravity()
	{
		accumulatedForce += MathLib.V3Up * -28f;
	}
    
	public sealed override void DoUpdate()
	{
		_evaluating = true;

        // Timers advance once per frame, before logic runs.
        timers.Update();

		try {
			// When a strategy interrupts, InterruptEvaluation has already swapped in the new
			// strategy before throwing, so the next pass runs the new one; the loop ends only when
			// a pass completes without throwing.
			while (true) {
				try {
					_logic.Update(this);

					// This is the strategy replaced by the most recent transition, possibly frames
					// ago, so its post hook keeps running until the next change.
					if (LastStrategy != null)
						LastStrategy.PostUpdate(this);

					break;
				} catch (StateChangedException) {
				}
			}

			// Applies changes queued without interrupt during this phase, then runs animation so
			// it reflects the new logic in the same frame.
			LogicStrategyTransition();
			EvaluateAnimation(); 
		} finally {
			interrupted = false;	
			_evaluating = false;	
		}
	}
	
	/// <summary>
	/// Applies any queued animation change, then lets the current animation strategy drive the
	/// animator.
	/// </summary>
	public void EvaluateAnimation()
    {
		AnimationStrategyTransition();
		animationStrategy.DoAnimation(this);
	}
	
	/// <summary>
	/// Uses the same retry scheme as DoUpdate, but does no timer or animation work.
	/// </summary>
	public sealed override void DoFixedUpdate()
	{
		_evaluating = true;
		
		try {
			while (true) {
				try {
					_logic.FixedUpdate(this);

					if (LastStrategy != null)
						LastStrategy.PostFixedUpdate(this);

					break;
				} catch (StateChangedException) {
				}
			}

			LogicStrategyTransition();
		} finally {
			interrupted = false;	
			_evaluating = false;	
		}
	}
	
	public sealed override void DoLateUpdate()
	{
		_evaluating = true;

		try {
			while (true) {
				try {
					_logic.LateUpdate(this);
					if (LastStrategy != null)
						LastStrategy.PostLateUpdate(this);
					break;
				} catch (StateChangedException) {
				}
			}
			
			LogicStrategyTransition();
		} finally {
			interrupted = false;	
			_evaluating = false;	
		}
	}

	/// <summary>
	/// Unlike the other phases this one is not sealed, and it runs the timers' post-fixed-update
	/// step before applying queued logic.
	/// </summary>
	public override void DoLateFixedUpdate() {
		_evaluating = true;

		try {
		while (true) {
			try {
				_logic.LateFixedUpdate(this);
				if (LastStrategy != null)
					LastStrategy.PostLateFixedUpdate(this);
				break;
			} catch (StateChangedException) {
			}
		}
		timers.PostFixedUpdate();
		LogicStrategyTransition();
		} finally {
			interrupted = false;	
			_evaluating = false;	
		}
	}

	/// <summary>
	/// Unity calls this when the CharacterController hits a collider during Move; the call is
	/// forwarded to the current logic strategy.
	/// </summary>
	public void OnControllerColliderHit(ControllerColliderHit hit) {
		logicStrategy.OnControllerColliderHit(this, hit);
	}

    public IAnimationStrategy animationStrategy
   	{
		get { return _animation; }
		set { SetAnimationStrategy(value); }
	}
	
    public ILogicStrategy logicStrategy
   	{
		get { return _logic; }
		set { SetLogicStrategy(value); }
	}
	
	public ILogicStrategy nextStrategy {
		get { return _nextLogic; }
	}

	public ILogicStrategy LastStrategy {
		get { return _lastLogic; }
	}
	
	/// <summary>
	/// Never interrupts or forces; the change applies immediately when no phase is running,
	/// otherwise at the end of the current phase.
	/// </summary>
	public void SetExternalLogicStrategy(ILogicStrategy strategy)
	{
		SetLogicStrategy(strategy, false, false, false);
	}

	public bool SetDefferedLogicStrategy(ILogicStrategy strategy)
	{
		return SetDefferedLogicStrategy(strategy, false);
	}
	
	public bool SetDefferedLogicStrategy(ILogicStrategy strategy, bool force)
	{
		return SetDefferedLogicStrategy(strategy, force, true);
	}
	
	/// <summary>
	/// Queues only a non-null strategy that differs from the current one, unless force is set. A
	/// second request before the transition replaces the first. Returns whether anything was
	/// queued.
	/// </summary>
	public bool SetDefferedLogicStrategy(ILogicStrategy strategy, bool force, bool innerTransition)
	{
		var didSet = false;
		if (strategy != null && (force || _logic != strategy)) {
			_innerTransition = innerTransition;
			_nextLogic = strategy;
            didSet = true;
		}
		return didSet;
	}
	
	public void SetLogicStrategy(ILogicStrategy newStrat)
	{
		SetLogicStrategy(newStrat, false);
	}
	
	public void SetLogicStrategy(ILogicStrategy newStrat, bool interrupt)
	{
		SetLogicStrategy(newStrat, interrupt, false); 
	}
	
	public void SetLogicStrategy(ILogicStrategy newStrat, bool interrupt, bool force)
	{
		SetLogicStrategy(newStrat, interrupt, force, true);
	}

	/// <summary>
	/// Outside a phase the change takes effect at once. Inside a phase it waits for the end of the
	/// phase, unless interrupt is set, in which case it transitions now and throws to skip the
	/// caller's remaining code.
	/// </summary>
	public virtual void SetLogicStrategy(ILogicStrategy newStrat, bool interrupt, bool force, bool innerTransition)
	{
		if (SetDefferedLogicStrategy(newStrat, force, innerTransition)) {
			if (_evaluating) {
				if (interrupt) {
					LogicStrategyTransition();
					InterruptEvaluation();
				}
			} else {
				LogicStrategyTransition();
			}
		}
	}
	
	public void ClearQueuedAnimationTransition()
	{
		_nextAnimation = null;
	}

    public void SetAnimationStrategy(IAnimationStrategy animStrat)
    {
		SetAnimationStrategy(animStrat, false, false);
	}
	
	public void SetAnimationStrategy(IAnimationStrategy animStrat, bool force)
	{
		SetAnimationStrategy(animStrat, force, false);
	}

	/// <summary>
	/// Any non-null request first drops the queued change, so asking for the current strategy
	/// cancels a pending switch.
	/// </summary>
	public virtual void SetAnimationStrategy(IAnimationStrategy animStrat, bool force, bool immediate)
	{
		if (animStrat != null) {
			_nextAnimation = null;
			
			if (animStrat != animationStrategy) {
				_nextAnimation = animStrat;
				if (immediate)
					AnimationStrategyTransition();
			} 
		}
	}

	/// <summary>
	/// The old strategy exits before the new one enters; _animation must already be set, as Awake
	/// does.
	/// </summary>
	private void AnimationStrategyTransition()
	{
		if (_nextAnimation != null) {
            _animation.Exit(this);
			
			_animation = _nextAnimation;
			_animation.Enter(this);
			
			_nextAnimation = null;
        }
	}

	/// <summary>
	/// After the new logic enters, this subscribes to the animation signals it names and restarts
	/// the state clock.
	/// </summary>
	private void LogicStrategyTransition()
	{
		if (_nextLogic != null) {
			PerformStrategyTransition();

			CheckLogicSignalRegistrations();

			_innerTransition = false;
			_nextLogic = null;
			logicStateTransitionTime = Time.time;
		}
	}
	
	/// <summary>
	/// The previous strategy is kept for the Post hooks, and its Exit is skipped when none was set.
	/// </summary>
	protected virtual void PerformStrategyTransition()
    {
		_lastLogic = _logic;
		
		if (_logic != null)
			_logic.Exit(this);
		
		_logic = _nextLogic;
		_logic.Enter(this);
	}
	
	/// <summary>
	/// Tries the CharacterController, then the Muse controller, then a raw position shift. In the
	/// last case only downward motion counts as a collision, so a move of (0, -0.1, 0) reports
	/// Below.
	/// </summary>
	public void Move(Vector3 movement)
	{
        _collisionFlags = 0;
		if (characterController != null)
		{
			_collisionFlags = characterController.Move(movement);
		}
		else if (_museCharacterController) {
			_collisionFlags = _museCharacterController.Move(movement);		
		}
		else 
		{
            position += movement;
			if (movement.y < 0)
				_collisionFlags = CollisionFlags.Below;
		}
	}
	
	/// <summary>
	/// Turns an absolute target into a move relative to the CharacterController's position, so this
	/// needs that controller even though Move does not.
	/// </summary>
	public virtual void MoveControllerTo(Vector3 newPosition)
    {
        Move(newPosition - characterController.transform.position);
	}
	
	/// <summary>
	/// Call only from inside an update phase, where the loops catch StateChangedException;
	/// elsewhere the exception propagates to the caller.
	/// </summary>
	public void InterruptEvaluation()
    {
		interrupted = true;
		throw new StateChangedException();
	}

    /// <summary>
    /// Checks the router first, so a signal name that is already handled is not subscribed again.
    /// </summary>
    public void CheckAnimationSignalRegistration(string signalName)
    {
        if (!animCallbacks.RespondsToSignal(signalName))
            animCallbacks.Subscribe(signalName, AnimationSignalReceived);
	}

	private void CheckLogicSignalRegistrations()
	{
		var names = _logic.callbackNames;
		for (int i = 0, iMax = names.Count; i < iMax; ++i) {
			CheckAnimationSignalRegistration(names[i]);
		}
	}

    public bool interrupted
    {
		get { return _interrupted; }
		private set { _interrupted = value; }
	}
	
    public NamedTimers timers
   	{
		get { return _timers; }
	}

    public Vector3 currentPosition
    {
		get { return cachedTransform.position;  }
	}
	
    public CollisionFlags collisionFlags
   	{
		get { return _collisionFlags; }
	}
	
    /// <summary>
    /// Reflects only the last Move call, because nothing else updates the collision flags.
    /// </summary>
    public bool isGrounded
    {
		get { return collidedBelow; }
	}
	
    public bool collidedBelow
    {
		get { return (_collisionFlags & CollisionFlags.Below) != 0; }
	}
	
    public bool collidedAbove
    {
		get { return (_collisionFlags & CollisionFlags.Above) != 0; }
	}
	
    public bool collidedLaterally
    {
		get { return (_collisionFlags & CollisionFlags.Sides) != 0; }
	}
	
    /// <summary>
    /// If the transition happened at 10.0 s and the time is now 12.5 s, this returns 2.5.
    /// </summary>
    public float timeInLogicState
    {
		get { return Time.time - logicStateTransitionTime; }
	}
	
    public AnimationCallbackRouter animCallbacks
   	{
		get { return _animCallbacks; }
	}

    public CharacterAnimationManager animations
   	{
		get { return _animations; }
	}

    public CharacterSoundManager soundManager
   	{
		get { return _soundManager; }
	}
	
	public IAnimationStrategy nextAnimationStrategy {
		get { return _nextAnimation; }
	}

	public CharacterController characterController {
		get { return _characterController; }
	}
	
	/// <summary>
	/// Fills only the references left empty in the inspector.
	/// </summary>
	protected override void CollectDependencies() {
		base.CollectDependencies();
		if(_characterController == null)
			_characterController = this.MuseGetComponent<CharacterController>();
        if(_animations == null)
			_animations = this.MuseGetComponent<CharacterAnimationManager>();
		if(_animCallbacks == null)
			_animCallbacks = this.MuseGetComponent<AnimationCallbackRouter>();
	}

    /// <summary>
    /// Invokes the current logic strategy's handler for the event name; names that strategy does
    /// not handle are ignored.
    /// </summary>
    private void AnimationSignalReceived(AnimationEvent ev)
    {
        if (logicStrategy.HandlesAnimationSignal(ev.stringParameter))
           logicStrategy.HandlerForSignal(ev.stringParameter)(this, ev);
	}

    private void AnimationSoundOneShot(SoundType t)
    {
        soundManager.Play(t);
    }
	
	/// <summary>
	/// Assigns the initial strategies without entering them; Enter is deferred to Start.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (_graphicsObject == null)
			_graphicsObject = this;

		_timers = new NamedTimers();

		_animation = initialAnimation;
		_logic = initialLogic;
        _soundManager = GetComponent<CharacterSoundManager>();
	}
	
	/// <summary>
	/// Enters the initial strategies directly rather than through the transition path, so no Exit
	/// runs and LastStrategy stays null.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		_animation.Enter(this);
		_logic.Enter(this);
		CheckLogicSignalRegistrations();
		logicStateTransitionTime = Time.time;
	}

}
