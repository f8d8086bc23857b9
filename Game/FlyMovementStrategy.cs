/*
 * Defines the NPC movement modes as stateless singleton strategies, one per closed generic type,
 * sharing a common abstract base. Each exposes hooks to pick the next strategy, to add to the
 * context's velocity or force, to choose an animation strategy and to undo a step off an edge.
 * Switching is gated by Can, which needs both the NPC's goal and its type to allow a mode, so an
 * NPC without a goal or type stays in its current mode. All per-NPC state lives on the context,
 * not on the strategies.
 */
using UnityEngine;

public class FlyMovementStrategy<ContextT> : MovementStrategy<ContextT> where ContextT : NuevoNPCControl {

    protected FlyMovementStrategy() { }

    public static readonly FlyMovementStrategy<ContextT> Instance = new FlyMovementStrategy<ContextT>();

    public override IMovementStrategy<ContextT> SelectNextStrategy( ContextT context ) {
        // Leaves flying only after touching ground, trying walk, then climb, then jump; while
        // airborne it keeps flying.
        if ( context.wasGrounded ) {
            if ( Can( context , MovementMode.Walk ) ) { return WalkMovementStrategy<ContextT>.Instance; }
            if ( Can( context , MovementMode.Climb ) ) { return ClimbMovementStrategy<ContextT>.Instance; }
            if ( Can( context , MovementMode.Jump ) ) { return JumpMovementStrategy<ContextT>.Instance; }
        }

        return this;
    }

    /// <summary>
    /// No gravity is applied here, unlike the idle and walk strategies.
    /// </summary>
    public override void CalculateVelocity( ContextT context ) {
        context.velocity += context.desiredDirection * context.npcType.flySpeed;
    }

    public override IAnimationStrategy<ContextT> SelectAnimationStrategy( ContextT context ) {
        return FlyAnimationStrategy<ContextT>.Instance;
    }

    public override MovementMode Mode { get { return MovementMode.Fly; } }
}

public class IdleMovementStrategy<ContextT> : MovementStrategy<ContextT> where ContextT : NuevoNPCControl {

    protected IdleMovementStrategy() { }

    public static readonly IdleMovementStrategy<ContextT> Instance = new IdleMovementStrategy<ContextT>();

    /// <summary>
    /// When airborne it tries fly, then climb, and never walk or jump. When grounded it moves only
    /// if a goal exists, trying fly, walk, climb and then jump; otherwise it stays idle.
    /// </summary>
    public override IMovementStrategy<ContextT> SelectNextStrategy( ContextT context ) {
        if ( !context.wasGrounded ) {
            if ( Can( context , MovementMode.Fly ) ) { return FlyMovementStrategy<ContextT>.Instance; }
            if ( Can( context , MovementMode.Climb ) ) { return ClimbMovementStrategy<ContextT>.Instance; }
        } else if ( context.goal != null ) {
            if ( Can( context , MovementMode.Fly ) ) { return FlyMovementStrategy<ContextT>.Instance; }
            if ( Can( context , MovementMode.Walk ) ) { return WalkMovementStrategy<ContextT>.Instance; }
            if ( Can( context , MovementMode.Climb ) ) { return ClimbMovementStrategy<ContextT>.Instance; }
            if ( Can( context , MovementMode.Jump ) ) { return JumpMovementStrategy<ContextT>.Instance; }
        }

        return this;
    }

    public override void CalculateVelocity( ContextT context ) {
        context.ApplyGravity();
    }

    public override IAnimationStrategy<ContextT> SelectAnimationStrategy( ContextT context ) {
        if ( context.turning ) { return TurnAnimationStrategy<ContextT>.Instance; }
        return IdleAnimationStrategy<ContextT>.Instance;
    }

    public override MovementMode Mode { get { return MovementMode.Idle; } }
}

public class JumpMovementStrategy<ContextT> : MovementStrategy<ContextT> where ContextT : NuevoNPCControl {

    protected JumpMovementStrategy() { }

    public static readonly JumpMovementStrategy<ContextT> Instance = new JumpMovementStrategy<ContextT>();

    public override IMovementStrategy<ContextT> SelectNextStrategy( ContextT context ) {
        if ( Can( context , MovementMode.Fly ) ) { return FlyMovementStrategy<ContextT>.Instance; }
        if ( Can( context , MovementMode.Walk ) ) { return WalkMovementStrategy<ContextT>.Instance; }
        if ( Can( context , MovementMode.Climb ) ) { return ClimbMovementStrategy<ContextT>.Instance; }

        return this;
    }

    public override void CalculateVelocity( ContextT context ) {
        // Each call adds jumpRange × up to accumulatedForce; it adds no horizontal speed and
        // applies no gravity.
        context.accumulatedForce += context.npcType.jumpRange * MathLib.V3Up;
    }

    public override IAnimationStrategy<ContextT> SelectAnimationStrategy( ContextT context ) {
        if ( context.turning ) { return TurnAnimationStrategy<ContextT>.Instance; }
        return IdleAnimationStrategy<ContextT>.Instance;
    }

    public override MovementMode Mode { get { return MovementMode.Jump; } }
}

/// <summary>
/// The non-generic overloads cast with as, so a context of a different type reaches the typed
/// overload as null. The typed defaults return null strategies and do nothing for Enter, Exit and
/// DoEdgeStick.
/// </summary>
public abstract class MovementStrategy<ContextT> : IStrategy , IMovementStrategy , IMovementStrategy<ContextT> , IStrategy<ContextT> where ContextT : NuevoNPCControl {
    public void Enter( NuevoCharacterControl context ) { Enter( context as ContextT ); }
    public virtual void Enter( ContextT context ) { }

    public void Exit( NuevoCharacterControl context ) { Exit( context as ContextT ); }
    public virtual void Exit( ContextT context ) { }

    public IMovementStrategy SelectNextStrategy( NuevoNPCControl context ) { return SelectNextStrategy( context as ContextT ); }
    public virtual IMovementStrategy<ContextT> SelectNextStrategy( ContextT context ) { return null; }

    public IAnimationStrategy SelectAnimationStrategy( NuevoNPCControl context ) { return SelectAnimationStrategy( context as ContextT ); }
    public virtual IAnimationStrategy<ContextT> SelectAnimationStrategy( ContextT context ) { return null; }

    public void DoEdgeStick( NuevoNPCControl context ) { DoEdgeStick( context as ContextT ); }
    public virtual void DoEdgeStick( ContextT context ) { }

    public abstract void CalculateVelocity( ContextT context );
    public void CalculateVelocity( NuevoNPCControl context ) { CalculateVelocity( context as ContextT ); }

    public abstract MovementMode Mode { get; }
    /// <summary>
    /// For example, a goal allowing only Walk, with a type that can Walk and Fly, makes Can(Fly)
    /// false and Can(Walk) true. A null goal or type makes every check false.
    /// </summary>
    protected bool Can( ContextT context , MovementMode mode ) {
        NpcGoal goal = context.goal;
        var type = context.npcType;
        return !( goal == null || type == null || ( ( goal.AllowedMovement & mode ) == 0 || !type.CanMove( mode ) ) );
    }
}

/// <summary>
/// Derives from the idle strategy but replaces its selection, velocity, edge and animation hooks.
/// It never returns to idle and stays in walk when no other mode is allowed.
/// </summary>
public class WalkMovementStrategy<ContextT> : IdleMovementStrategy<ContextT> where ContextT : NuevoNPCControl {
    protected WalkMovementStrategy() { }

    public static readonly WalkMovementStrategy<ContextT> Instance = new WalkMovementStrategy<ContextT>();

    public override IMovementStrategy<ContextT> SelectNextStrategy( ContextT context ) {
        if ( Can( context , MovementMode.Fly ) ) { return FlyMovementStrategy<ContextT>.Instance; }
        if ( Can( context , MovementMode.Climb ) ) { return ClimbMovementStrategy<ContextT>.Instance; }
        if ( Can( context , MovementMode.Jump ) ) { return JumpMovementStrategy<ContextT>.Instance; }

        return this;
    }

    public override void CalculateVelocity( ContextT context ) {
        context.velocity += context.desiredDirection * context.npcType.walkSpeed;
        context.ApplyGravity();
    }

    public override void DoEdgeStick( ContextT context ) {
        // If the NPC was grounded and this move left nothing below it, it is moved back to
        // lastPosition and marked Edge, which keeps a walker from stepping off a ledge.
        if ( context.wasGrounded && ( context.collisionFlags & CollisionFlags.Below ) == 0 ) {
			context.Move( context.lastPosition - context.transform.position );
			context.movementFlags |= NpcMoveFlags.Edge;
        }
    }

    public override IAnimationStrategy<ContextT> SelectAnimationStrategy( ContextT context ) {
        return WalkAnimationStrategy<ContextT>.Instance;
    }

    public override MovementMode Mode { get { return MovementMode.Walk; } }
}
