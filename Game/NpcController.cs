/*
 * Moves an NPC each fixed step toward its current goal, using walk, fly, climb or jump as the goal
 * and its NpcType both allow. DoFixedUpdate turns the goal into a desired direction, keeps the
 * current movement mode unless a mode ranked higher is allowed, and adds that mode's speed into
 * motion and accumulatedForce. It then turns the graphics, applies the move, may step back at
 * edges, sets MoveState, and fires at most one of the edge, goal-reached or blocked callbacks.
 * Nothing runs while the NPC is outside the camera's active region.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcController : ManagedCode
{
	public NpcGoal CurrentGoal
	{
		get
		{
			return currentGoal;
		}
		set
		{
			currentGoal = value;
		}
	}
	
	
	private NpcGoal currentGoal;
	
	public NpcType type;
	
	[SerializeField]
	private float gravity = -20.0f;
	[SerializeField]
	private float detectRadiusSqr = 0.5f;
	[SerializeField]
	private List<Vector3> surfaces = new List<Vector3>();
	
	private CharacterController myController;
	private Transform myTransform;
	private Vector3 lastPosition;
	private Vector3 motion;
	private Vector3 desiredDirection;
	private CollisionFlags flags;
	private Vector3 accumulatedForce;
	private NpcMoveFlags state;
	
	private MovementMode selected;
	private bool wasGrounded;
	private bool wasInContact;
	
	private int edgeFoundAt;
	public bool stopAtEdges = true;
	
	public ControllerDelegate onEdgeFound;
	public ControllerDelegate onBlocked;
	public ControllerDelegate onGoalReached;
	
	public Transform graphics;
	
	public float maxBlockedTime = 10.0f;
	private float blockedTime;
	
	protected Collider lastCling;
	protected bool climbEdgeFound;
	protected float stickPower;
	
	public NpcMoveFlags MoveState
	{
		get
		{
			return state;
		}
	}
	
	public MovementMode SelectedMove
	{
		get
		{
			return selected;
		}
	}
	
	public Vector3 LastMotion
	{
		get
		{
			return motion;
		}
	}
	
	public bool IsGrounded
	{
		get
		{
			return (flags & CollisionFlags.Below) != 0;
		}
	}
	
	
	public override void DoFixedUpdate()
	{
		if( !CameraActiveRegion.IsActive( myTransform.position ) )
		{
			return;
		}
		
		lastPosition = myTransform.position;
		motion = Vector3.zero;
		wasGrounded = (flags & CollisionFlags.Below) != 0;
		wasInContact = (flags != CollisionFlags.None || surfaces.Count > 0);
		if( currentGoal == null )
		{
			desiredDirection = Vector3.zero;
		}
		else if( currentGoal.Relative )
		{
			desiredDirection = currentGoal.Motion;
		}
		else
		{
			// An absolute goal is a world target. The offset is normalized only when longer than
			// 1, so speed drops inside the last unit, and its squared length is used below for
			// arrival.
			Vector3 direction = currentGoal.Motion - myTransform.position;
			if( direction.sqrMagnitude > 1.0f )
			{
				direction.Normalize();
			}
			desiredDirection = direction;
		}
		
		
		if( currentGoal == null )
		{
			UpdateIdle();
		}
		
		// Each case keeps its own mode only when no mode ranked before it can be used. With no
		// goal, UpdateIdle has just set Idle and Can returns false, so only gravity applies while
		// airborne.
		switch( selected )
		{
			// A flyer keeps flying while airborne even if Can(Fly) is false. On landing it
			// switches to the first of walk, climb or jump that is allowed.
			case MovementMode.Fly:
				if( wasGrounded )
				{
					if( Can( MovementMode.Walk ) )
					{
						UpdateWalk();
					}
					else if( Can( MovementMode.Climb ) )
					{
						UpdateClimb();
					}
					else if( Can( MovementMode.Jump ) )
					{
						UpdateJump();
					}
				}
				else
				{
					UpdateFly();
				}
			break;
			
			case MovementMode.Walk:
				if( Can( MovementMode.Fly ) )
				{
					UpdateFly();
				}
				else if( Can( MovementMode.Climb ) )
				{
					UpdateClimb();
				}
				else if( Can( MovementMode.Jump ) )
				{
					UpdateJump();
				}
				else
				{
					UpdateWalk();
				}
			break;
			
			case MovementMode.Climb:
				if( Can( MovementMode.Fly ) )
				{
					UpdateFly();
				}
				else if( Can( MovementMode.Walk ) )
				{
					UpdateWalk();
				}
				else if( Can( MovementMode.Jump ) )
				{
					UpdateJump();
				}
				else
				{
					UpdateClimb();
				}
			break;
			
			case MovementMode.Jump:
				if( Can( MovementMode.Fly ) )
				{
					UpdateFly();
				}
				else if( Can( MovementMode.Walk ) )
				{
					UpdateWalk();
				}
				else if( Can( MovementMode.Climb ) )
				{
					UpdateClimb();
				}
				else
				{
					UpdateJump();
				}
			break;
			
			case MovementMode.Idle:
				if( !wasGrounded )
				{
					if( Can( MovementMode.Fly ) )
					{
						UpdateFly();
					}
					else if( Can( MovementMode.Climb ) )
					{
						UpdateClimb();
					}
					else
					{
						AddGravity();
					}
				}
				else if( currentGoal != null )
				{
					if( Can( MovementMode.Fly ) )
					{
						UpdateFly();
					}
					else if( Can( MovementMode.Walk ) )
					{
						UpdateWalk();
					}
					else if( Can( MovementMode.Climb ) )
					{
						UpdateClimb();
					}
					else if( Can( MovementMode.Jump ) )
					{
						UpdateJump();
					}
				}
				else
				{
					UpdateIdle();
				}
			break;
		}
		
		surfaces.Clear();
		
		bool motionFocus = false;
		
		if( graphics != null )
		{
			float dot = 1.0f;
			
			// The facing test uses only the horizontal part of the desired direction; with none,
			// dot stays 1 and the graphics keep their facing.
			if( desiredDirection.x != 0.0f || desiredDirection.z != 0.0f )
				dot = Mathf.Clamp01(Vector3.Dot(
					new Vector3(desiredDirection.x, 0.0f, desiredDirection.z).normalized, graphics.forward));
			// The turn rate is 190 degrees per second times 1 - dot². It is full speed when the
			// target is side-on or behind and zero when facing it. Example: dot 0.5 gives 0.75,
			// about 142 degrees per second.
			graphics.Rotate(Vector3.up,Time.deltaTime *190.0f * Mathf.Clamp01( (1.0f - dot*dot)));
			
			// A ground NPC that faces away moves at no less than 10% speed while it turns.
			// motionFocus stops this slowdown from being counted as blocked.
			if( dot < 0.75f && selected != MovementMode.Fly )
			{
				motion *= Mathf.Clamp( dot, 0.1f,1.0f);
				motionFocus = true;
			}
		}
		
		
		// motion is a per-step velocity and accumulatedForce a lasting one (gravity, jump), so
		// both are scaled by deltaTime here.
		Vector3 calcMotion = (motion + accumulatedForce)*Time.deltaTime; 
		
		flags = Move( calcMotion );
		
		
		state = NpcMoveFlags.None;
		if( stopAtEdges )
		{
			// A walker that was grounded and no longer touches below is moved back to its position
			// from before the step and flagged Edge.
			if( selected == MovementMode.Walk && wasGrounded && (flags & CollisionFlags.Below) == 0 )
			{
				flags = Move( lastPosition - myTransform.position );
				state |= NpcMoveFlags.Edge;
			}
			if( selected == MovementMode.Climb && climbEdgeFound && edgeFoundAt == Time.frameCount )
			{
				flags = Move( lastPosition - myTransform.position );
				state |= NpcMoveFlags.Edge;
			}
		}
		
		// From here motion holds the actual displacement of this step, which LastMotion reports.
		motion = -(lastPosition - myTransform.position);
		
		if( IsGrounded )
		{
			state |= NpcMoveFlags.Ground;
		}
		else if( flags != CollisionFlags.None )
		{
			state |= NpcMoveFlags.Cling;
		}
		else
		{
			state |= NpcMoveFlags.Air;
		}
		
		// blockedTime of -1 means the NPC moved last step. After maxBlockedTime seconds without
		// moving, Blocked is flagged and the timer restarts, so the callback repeats once per
		// period.
		if( lastPosition == myTransform.position && !motionFocus )
		{
			if( blockedTime == -1.0f )
			{
				blockedTime = Time.time;
			}
			else
			{
				float blocked = Time.time - blockedTime;
				
				if( blocked > maxBlockedTime )
				{
					state |= NpcMoveFlags.Blocked;
					blockedTime = Time.time;
				}
			}
		}
		else
		{
			blockedTime = -1.0f;
		}
		
		// Only one callback fires per step: edge first, then arrival (absolute goals only, within
		// the controller radius), then blocked.
		if( (state & NpcMoveFlags.Edge) != 0 )
		{
			EdgeFound();
		}
		else if( currentGoal != null && desiredDirection.sqrMagnitude < detectRadiusSqr && !currentGoal.Relative )
		{
			GoalReached();
		}
		else if( ( state & NpcMoveFlags.Blocked ) != 0 )
		{
			Blocked();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		myController = GetComponent(typeof(CharacterController)) as CharacterController;
		
		if( myController != null )
		{
			// Arrival distance is the controller radius, compared squared. A radius of 0.5 gives
			// 0.25, so a target 0.4 away (0.16) counts as reached.
			detectRadiusSqr = myController.radius*myController.radius;
		}
		myTransform = transform;
	}
	protected override void Start()
	{
		base.Start();
	}
	
	protected void OnDisable()
	{
	}
	
	/// <summary>
	/// Without a CharacterController the transform is shifted directly and no collisions are
	/// reported, so such an NPC never counts as grounded.
	/// </summary>
	protected CollisionFlags Move( Vector3 movement )
	{
		if( myController != null )
		{
			return myController.Move( movement );
		}
		myTransform.position = movement + myTransform.position;
		return CollisionFlags.None;
	}
	
	protected void EdgeFound()
	{
		if( onEdgeFound != null )
		{
			onEdgeFound(this);
		}
	}
	
	protected void Blocked()
	{
		if( onBlocked != null )
		{
			onBlocked(this);
		}
	}
	
	protected void GoalReached()
	{
		if( onGoalReached != null )
		{
			onGoalReached(this);
		}
	}
	
	protected void UpdateWalk()
	{
		selected = MovementMode.Walk;
		accumulatedForce = Vector3.zero;
		// accumulatedForce was just cleared, so a walker's vertical velocity each step comes only
		// from this step's gravity.
		motion += desiredDirection * type.walkSpeed;
		AddGravity();
	}
	
	protected void UpdateJump()
	{
		selected = MovementMode.Jump;
		// Adds jumpRange upward on every step Jump stays selected, so the upward velocity keeps
		// growing.
		accumulatedForce += type.jumpRange * Vector3.up;
	}
	
	protected void UpdateFly()
	{
		accumulatedForce = Vector3.zero;
		selected = MovementMode.Fly;
		motion += desiredDirection * type.flySpeed;
	}
	
	protected void UpdateClimb()
	{
		selected = MovementMode.Climb;
		// Bitmask of -12 excludes layers 0, 1 and 3 and keeps all others.
		int climbMask = -12;
		// Climbing reads myController.radius directly, so it needs a CharacterController, unlike
		// Move.
		Collider[] touching = Physics.OverlapSphere( myTransform.position, myController.radius*1.2f, climbMask );
		
		if( touching.Length > 0 )
		{
			accumulatedForce = Vector3.zero;
			// The i < 1 bound means only the first overlapping collider is stuck to.
			for( int i = 0; i < touching.Length && i < 1; i++ )
			{
				lastCling = touching[i];
				StickTo( lastCling, myController.radius*1.5f );
			}
			climbEdgeFound = false;
			stickPower = 1.0f;
			motion += desiredDirection * type.climbSpeed;
		}
		else if( lastCling != null )
		{
			// The first step with no contact after clinging records the frame, which DoFixedUpdate
			// uses to stop at the edge on that same step.
			if( !climbEdgeFound )
			{
				climbEdgeFound = true;
				edgeFoundAt = Time.frameCount;
			}
			
			if( stickPower > 0.0f )
			{
				StickTo( lastCling, myController.radius*stickPower*2.0f );
				motion += desiredDirection * type.climbSpeed;
				// Stick power falls by 2 per second, so after losing contact the NPC keeps hugging
				// the last surface for about half a second before gravity takes over.
				stickPower -= Time.deltaTime*2.0f;
			}
			else
			{
				AddGravity();
			}
		}
		else
		{
			AddGravity();
		}
	}
	
	protected void UpdateIdle()
	{
		selected = MovementMode.Idle;
	}
	
	/// <summary>
	/// When grounded last step, gravity is added twice. Example: gravity -20 and deltaTime 0.02
	/// give -0.4 per add, so a grounded walker gets -0.8.
	/// </summary>
	protected void AddGravity()
	{
		if( wasGrounded )
		{
			accumulatedForce += Vector3.up * gravity*Time.deltaTime;
		}
		accumulatedForce += Vector3.up * gravity*Time.deltaTime;
	}
	
	private void StickTo( Collider surface, float range )
	{
		Vector3 closest = surface.ClosestPointOnBounds( myTransform.position );
		RaycastHit hit;
		// The ray starts one radius ahead along the desired direction and points toward the
		// surface. Subtracting the hit normal pulls the NPC into the surface, scaled by
		// stickPower.
		surface.Raycast( new Ray( myTransform.position + desiredDirection*myController.radius, closest - myTransform.position ), out hit, range );
		motion -= hit.normal * stickPower;
	}
	
	private bool Can( MovementMode mode )
	{
		if( currentGoal == null || type == null )
		{
			return false;
		}
		
		// AllowedMovement is tested as a bitmask, so a goal can allow several modes, and the
		// NpcType must also have a positive value for that mode.
		if( ( currentGoal.AllowedMovement & mode ) == 0
			|| !type.CanMove( mode ) )
		{
			return false;
		}
		return true;
	}
}
