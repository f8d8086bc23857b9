/*
 * Gives a hanging spider enemy its logic states as shared singleton strategies, all working on
 * state kept in SpiderControl. It waits or patrols until a player enters its activation area, then
 * switches to the context's attack strategy. After an attack it climbs back toward the height
 * recorded in startingPosition, carrying any grabbed player, and then returns to its initial
 * logic. Vertical moves while cowering and retreating are clamped so the spider never rises above
 * that starting height, and each step refreshes the drop line.
 */
using UnityEngine;

public class SpiderCowerStrategy : CowerLogicStrategy<SpiderControl> {

    protected SpiderCowerStrategy() { }

    public static readonly SpiderCowerStrategy Instance = new SpiderCowerStrategy();

    public override void Exit( SpiderControl context ) { }

    /// <summary>
    /// Rises at ten times riseSpeed, and a step that would overshoot the start height is cut to
    /// land exactly there. Example: riseSpeed 1 and deltaTime 0.02 give 0.2, but with only 0.05
    /// left it moves 0.05.
    /// </summary>
    public override void FixedUpdate( SpiderControl context ) {
        base.FixedUpdate( context );
        Vector3 position = context.currentPosition;
        Vector3 displacement = new Vector3( 0.0f , context.riseSpeed * Time.deltaTime * 10 , 0.0f );
        float newY = position.y + displacement.y;
        float startY = context.startingPosition.y;
        if (newY > startY) {
            displacement.y -= (newY - startY);
            context.Move( displacement );
        } else {
            context.Move( displacement );
        }
        context.UpdateDropLine();
    }
}

public class SpiderPatrolStrategy : PatrolLogicStrategy<SpiderControl> , IActivatedLogicStrategy {

    protected SpiderPatrolStrategy() { }

    public static readonly SpiderPatrolStrategy Instance = new SpiderPatrolStrategy();

    public override void Enter( SpiderControl context ) {
        base.Enter( context );
        context.animations.BlendAnimation( AnimType.Idle , 1f , 3f );
        context.CutDropLine();
    }

    /// <summary>
    /// Left empty, so the spider is not reoriented while patrolling.
    /// </summary>
    public override void CalculateOrientation( SpiderControl context ) { }

    public void PlayerEntered( NuevoNPCControl context , InterPlayer player ) {
        var self = context as SpiderControl;
        // Attacks only when this player is the sole one in the activation set and isn't blocking
        // damage; contexts that aren't spiders are ignored.
        if ( self != null && self.activation.players.Count == 1 && !player.BlockingDamage ) {
            context.logicStrategy = context.attackStrategy;
        }
    }

    public void PlayerExited( NuevoNPCControl context , InterPlayer player ) { }
}

public class SpiderRetreatStrategy : NonOperationalLogicStrategy<SpiderControl> {

    protected SpiderRetreatStrategy() { }

    public static readonly SpiderRetreatStrategy Instance = new SpiderRetreatStrategy();

    /// <summary>
    /// While carrying a player, the spider is added to that player's danger set and plays its
    /// spike-climb animation; Exit fades the animation out, removes the spider from the set and
    /// throws the player.
    /// </summary>
    public override void Enter( SpiderControl context ) {
        base.Enter( context );
        if ( context.grabbedPlayer != null ) {
            context.grabbedPlayer.AddToDangerSet( context );
            context.animations.BlendAnimation( AnimType.SpikeClimb , 1f , 3f );
        }
    }

    public override void Exit( SpiderControl context ) {
        context.animations.BlendAnimation( AnimType.SpikeClimb , 0f , 3f );
        if ( context.grabbedPlayer != null ) {
            context.grabbedPlayer.RemoveFromDangerSet( context );
            context.ThrowGrabbedPlayer();
        }

        base.Exit( context );
    }

    public override void FixedUpdate( SpiderControl context ) {
        base.FixedUpdate( context );

        context.lastPosition = context.cachedTransform.position;
        // Climbs only when empty-handed or when its type's attack affects the held player's
        // creature, and it rises ten times faster when empty. Reaching the start height empty
        // returns it to its initial logic; when carrying, it holds there until the grab timer
        // ends.
        if ( context.grabbedPlayer == null || context.npcType.AttacksEffect( context.grabbedPlayer.CurrentCreavure ) ) {
            var position = context.currentPosition;
            float speedScale = context.grabbedPlayer == null ? 10f : 1f;
            var displacement = new Vector3( 0.0f , context.riseSpeed * Time.deltaTime * speedScale , 0.0f );
            float newY = position.y + displacement.y;
            float startY = context.startingPosition.y;
            if (newY > startY) {
                displacement.y -= (newY - startY);
                context.Move( displacement );
                if ( context.grabbedPlayer == null ) {
                    context.logicStrategy = context.initialLogic;
                }
            } else {
                context.Move( displacement );
            }

            // blockedTime is -1 while no stall is being timed. A zero move starts the clock, and
            // after maxBlockedTime without movement the Blocked flag sends the spider back to its
            // initial logic.
            context.totalMovement = -(context.lastPosition - context.cachedTransform.position);
            if ( context.totalMovement == MathLib.V3Zero ) {
                if ( context.blockedTime == -1.0f ) {
                    context.blockedTime = Time.time;
                } else if ( (Time.time - context.blockedTime) > context.maxBlockedTime ) {
                    context.movementFlags |= NpcMoveFlags.Blocked;
                    context.blockedTime = Time.time;
                }
            } else {
                context.blockedTime = -1.0f;
            }
            if ( (context.movementFlags & NpcMoveFlags.Blocked) != 0 ) {
                context.logicStrategy = context.initialLogic;
            }
        }

        // When the grab timer ends, the held player is thrown and the spider returns to its
        // initial logic, whatever its height.
        if ( context.timers[SpiderControl.GRAB_TIMER].FinishedThisFixedUpdate ) {
            context.ThrowGrabbedPlayer();
            context.logicStrategy = context.initialLogic;
        }

        context.UpdateDropLine();
    }

    /// <summary>
    /// A hit releases the held player instead of throwing it, then switches to the hit strategy.
    /// </summary>
    public override void WasAttacked( SpiderControl context , InterAttack attack ) {
        if ( context.grabbedPlayer != null ) { context.ReleaseGrabbedPlayer(); }

        context.logicStrategy = context.hitStrategy;
    }
}

public class SpiderWaitStrategy : ActivatedLogicStrategy<SpiderControl> {

    protected SpiderWaitStrategy() { }

    public static readonly SpiderWaitStrategy Instance = new SpiderWaitStrategy();

    public override void Enter( SpiderControl context ) {
        base.Enter( context );
        context.animationStrategy = IdleAnimationStrategy<SpiderControl>.Instance;
    }

    /// <summary>
    /// Any player entering starts the attack; there is no sole-player check here, unlike patrol.
    /// </summary>
    public override void PlayerEntered( SpiderControl context , InterPlayer player ) {
        Debug.Log( "SpiderWaitStrategy::PlayerEntered()" );
        context.logicStrategy = context.attackStrategy;
    }
}
