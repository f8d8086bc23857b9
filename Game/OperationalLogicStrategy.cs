/*
 * Base for strategies that steer an NPC toward a navigation goal. FixedUpdate first resets
 * per-step state and turns the goal into a desired direction. The movement strategy then picks its
 * successor and an animation strategy and computes velocity. Next the graphics turn, motion is
 * scaled by facing, and the NPC moves. Finally ground, cling, air and blocked states are
 * classified, and at most one of EdgeFound, GoalReached or Blocked is called. Think refreshes the
 * avoidance push and assigns CheckChase's result as the logic strategy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class OperationalLogicStrategy<ContextT> : NPCLogicStrategy<ContextT>
    where ContextT : NuevoNPCControl
{
    protected OperationalLogicStrategy()
    {
    }

    /// <summary>
    /// Fixed update manages the physics and NavigationGoal
    /// </summary>
    /// <param name="context"></param>
    public override void FixedUpdate(ContextT context)
    {
		context.OnPreOperationalLogic();

		context.turning = false;
        context.orientation = 1.0f;
        context.lastPosition = context.cachedTransform.position;
        context.velocity = MathLib.V3Zero;

        // Reset per frame accumulation
        context.ResetForce();

        // Record per frame state
        context.wasGrounded = ((context.collisionFlags & CollisionFlags.Below) != 0);
        context.wasInContact = (context.collisionFlags != CollisionFlags.None);

        // Calculate the direction towards the goal based on the goal type
        if (context.goal == null)
        {
            context.desiredDirection = MathLib.V3Zero;
        }
        else if (context.goal.Relative)
        {
            context.desiredDirection = context.goal.Motion;
        }
        else
        {
            // An absolute goal becomes an offset from the pre-move position. Offsets longer than 1
            // are normalized and shorter ones are kept, so a goal 0.5 units away yields a
            // direction of length 0.5.
            Vector3 direction = context.goal.Motion - context.lastPosition;
            if ((direction.sqrMagnitude) > 1.0f)
                direction.Normalize();
            context.desiredDirection = direction;
        }

        // Determine the movement strategy based on sentry or active goal
        context.movement = (context.goal == null) ? IdleMovementStrategy<ContextT>.Instance : context.movement.SelectNextStrategy(context);
		context.animationStrategy = context.movement.SelectAnimationStrategy(context);

        context.movement.CalculateVelocity(context as NuevoNPCControl);
        context.velocity = context.velocity * GetMovementFactor(context);
        // Movement velocity times the strategy's movement factor, plus accumulated force and the
        // avoidance push, times the step time gives this step's motion; inside FixedUpdate,
        // Unity's Time.deltaTime returns the fixed step.
        context.motion = (context.velocity + context.accumulatedForce + context.avoid) * Time.deltaTime;

        CalculateOrientation(context);

        // Check for turning here
        if (context.clampedOrientation < 0.95f)
        {
            // Below 0.95 clamped orientation the NPC counts as turning, which also keeps a
            // standing but turning NPC from being counted as blocked.
            context.turning = true;
        }

        CalculateMotionScalar(context);
        context.Move(context.motion);

        // Evaluate next frame input
        context.movementFlags = NpcMoveFlags.None;

        if (context.stopAtEdges)
            context.movement.DoEdgeStick(context as NuevoNPCControl);

        context.totalMovement = -(context.lastPosition - context.cachedTransform.position);

        if (context.isGrounded)
        {
            context.movementFlags |= NpcMoveFlags.Ground;
        }
        else if (context.collisionFlags != CollisionFlags.None)
        {
            context.movementFlags |= NpcMoveFlags.Cling;
        }
        else
        {
            context.movementFlags |= NpcMoveFlags.Air;
        }

        // A blockedTime of -1 means moving. The first step with no displacement and no turning
        // records the time. Once that stretch exceeds maxBlockedTime, Blocked is raised and the
        // clock restarts, so with maxBlockedTime 2 a stuck NPC reports Blocked about every 2
        // seconds.
        if ((context.totalMovement == MathLib.V3Zero) && (!context.turning))
        {
            if (context.blockedTime == -1.0f)
                context.blockedTime = Time.time;
            else
            {
                float totalBlocked = (Time.time - context.blockedTime);
                if (totalBlocked > context.maxBlockedTime)
                {
                    context.movementFlags |= NpcMoveFlags.Blocked;
                    context.blockedTime = Time.time;
                }
            }
        }
        else
            context.blockedTime = -1.0f;


        // State change evaluation
        float detectRadiusSq = GetCurrentDetectRadiusSq(context);

        // This is the offset length for relative goals and the distance from lastPosition for
        // absolute ones. With no goal it is float.MaxValue, so GoalReached cannot fire.
        float deltaSq = (context.goal == null) ? float.MaxValue : (context.goal.Relative) ? context.goal.Motion.sqrMagnitude : (context.goal.Motion - context.lastPosition).sqrMagnitude;

        // One hook per step, in priority edge, goal reached, blocked, so a blocked NPC already
        // inside the detect radius gets only GoalReached.
        if ((context.movementFlags & NpcMoveFlags.Edge) != 0)
        {
            EdgeFound(context);
        }
        else if (deltaSq < detectRadiusSq)
        {
            GoalReached(context);
        }
        else if ((context.movementFlags & NpcMoveFlags.Blocked) != 0)
        {
            Blocked(context);
        }
    }

    public override void Think(ContextT context)
    {
        UpdateAvoid(context);
        context.logicStrategy = CheckChase(context);
    }

    public override void WasAttacked(ContextT context, InterAttack attack)
    {
        context.logicStrategy = context.hitStrategy;
    }


    public virtual void CalculateOrientation(ContextT context)
    {
        context.orientation = 1.0f;

        if (context.skinnedMesh.isVisible)
        {
            Vector3 lookingDirection = GetLookingDirection(context);
            // The look direction is flattened to horizontal, and the graphics rotate at most turn
            // speed times step time degrees toward it. Orientation becomes the cosine between that
            // direction and the transform's forward.
            lookingDirection.y = 0.0f;

            if (lookingDirection != MathLib.V3Zero)
            {
                Quaternion look = Quaternion.LookRotation(lookingDirection);
                context.graphicsObject.rotation =
                    Quaternion.RotateTowards(context.graphicsObject.rotation, look, Time.deltaTime *
                        context.NPCLogicStrategy.GetTurnSpeed(context as NuevoNPCControl));
                context.orientation = Vector3.Dot(lookingDirection.normalized, context.cachedTransform.forward);
            }
        }
    }

    protected virtual Vector3 GetLookingDirection(ContextT context)
    {
        return context.desiredDirection;
    }

    protected virtual void UpdateAvoid(ContextT context)
    {
        context.avoid = MathLib.V3Zero;

        if ((int)context.avoidLayers == 0 || !context.IsOperational)
        {
            return;
        }

        // scan around self for obstacles
        Collider[] avoids = Physics.OverlapSphere(context.position, context.avoidRadius, (int)context.avoidLayers);

        for (int i = 0; i < avoids.Length; i++)
        {
            Collider obs = avoids[i];
            Vector3 closestPt = obs.ClosestPointOnBounds(context.position);
            // Each nearby collider pushes away from its closest bounds point. Dividing dir by its
            // squared length gives length 1/distance, so the push is avoidRadius/distance, e.g. 4
            // for avoidRadius 2 at distance 0.5. Points closer than about 0.32 are skipped.
            Vector3 dir = context.position - closestPt;
            {
                if (dir.sqrMagnitude > .1f)
                    context.avoid = context.avoid + (dir * context.avoidRadius / dir.sqrMagnitude);
            }
        }

        return;
    }

    protected virtual LogicStrategy<ContextT> CheckChase(ContextT context)
    {
        // Only NPCs with a chase zone and no target search. The first player in list order that is
        // within the radius, and inside the chase limit volume when one is set, becomes the
        // target.
        if (context.chaseZoneRadius > 0 && context.TargetPlayer == null)
        {
            // See if a player wants to get chased
            IList<InterPlayer> players = LevelManager.GetPlayers();
            for (int i = 0, max = players.Count; i < max; i++)
            {
                InterPlayer p = players[i];
                Vector3 playerToMe = p.transform.position - context.transform.position;
                float dist = playerToMe.sqrMagnitude;
                if (dist < context.chaseZoneRadius * context.chaseZoneRadius)
                {
                    // Close enough, check for volume
                    if (context.chaseLimitVolume == null ||
                        (context.chaseLimitVolume.IsInteractingWith(p)))
                    {
                        // Set that player as the target
                        context.TargetPlayer = p;
                        return ChaseLogicStrategy<ContextT>.Instance;
                    }
                }
            }
        }

        // This strategy does not interrupt operation
        return null;
    }

    protected virtual void EdgeFound(ContextT context)
    {
    }

    protected virtual void GoalReached(ContextT context)
    {
    }

    protected virtual void Blocked(ContextT context)
    {
    }

    protected virtual void CalculateMotionScalar(ContextT context)
    {
        // Motion is scaled by |orientation| + 0.25, clamped to 1. Facing along or straight against
        // the look direction gives full motion, 0.5 gives 0.75, and sideways gives a quarter.
        float scalar = context.orientation < 0.0f ? -context.orientation + 0.25f : context.orientation + 0.25f;
        context.motion *= Mathf.Clamp01(scalar);
    }
}
