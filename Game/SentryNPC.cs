using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SentryScanStrategy : NonOperationalLogicStrategy<SentryNPCControl> {

	public const string TIMED_ROTATE_TIMER = "timedRotateTimer"; //Timer for how often to rotate

	protected SentryScanStrategy() {}

	public static SentryScanStrategy Instance = new SentryScanStrategy();

	/// <summary>
	/// Set up initial timers and then reset the active quad
	/// and timers.
	/// </summary>
	/// <param name="context">Sentry this defines the logic for.</param>
	public override void Enter(SentryNPCControl context) {
		MuseLog.Log("Sentry ENTER!");
		//Reset how long ago we saw the player.
		context.lastSawPlayer[0] = 0.0f;
		context.lastSawPlayer[1] = 0.0f;
		//Get us up to our 1st LOS correctly.
		ResetActiveQuadrant(context);
		context.timers[TIMED_ROTATE_TIMER].Start(context.rotationWait);
	}

	/// <summary>
	/// Exit the current logic.
	/// </summary>
	public override void Exit(SentryNPCControl context) {}

	/// <summary>
	/// This is what makes us think!
	/// </summary>
	public override void Think(SentryNPCControl context) {}

	public override void FixedUpdate(SentryNPCControl context) {
		base.FixedUpdate(context);

		//If the timed rotate is finished, do so and then reset it.
		if (context.timers[TIMED_ROTATE_TIMER].FinishedThisFixedUpdate) {
			TimedRotateLOS(context);
			context.timers[TIMED_ROTATE_TIMER].Start(context.rotationWait);
		}

		//Scan for players each turn.
		for (int i = 0, ct = Players.Count; i < ct; i++) {
			if (ScanForPlayer(context, i)) {
				MuseLog.Log("!!!!!!!!!!!! ATTACKING !!!!!!!!!!!!!!");
				context.TargetPlayer = Players[i];
				context.logicStrategy = SentryChaseStrategy.Instance;
			}
		} 
	}

	protected bool LineOfSight(SentryNPCControl context, Transform theTarget) {
        // transform the target position into our local space.
        Vector3 direction = context.transform.InverseTransformPoint(theTarget.position);
        // Atan2(z, y) measures the target's bearing in the sentry's local Y/Z plane, so the
        // sentry's local X is the axis it sweeps around.
        float angle = Mathf.Atan2(direction.z, direction.y) * Mathf.Rad2Deg;
        // The margin trims each 90 degree quadrant from both ends: a sentryFOV of 60 gives a
        // margin of 15, so quadrant 1 (90 to 180) only sees 105 to 165. A sentryFOV above 90 makes
        // the margin negative and widens the cone past the quadrant edges.
        float halfFov = (90.0f - context.sentryFOV) / 2.0f;

		//Clamp the angle to 0-360 to avoid problems.
        MathLib.ClampAngle(ref angle);

        //Check the angel in our quadrent and the distance.
        if (angle <= (context.currentQuadrantUpper - halfFov) && angle >= (context.currentQuadrantLower + halfFov)
            && Vector3.Distance(theTarget.position, context.transform.position) <= context.distanceRadius) {
            MuseLog.Log("LOS CAUGHT! Current Quadrant: " + context.currentQuadrant +
                " (" + context.currentQuadrantLower + "->" + context.currentQuadrantUpper + ") Angle: " + angle +
                "  Must be within angle: (" + (context.currentQuadrantLower + halfFov) + "->" + (context.currentQuadrantUpper - halfFov) + ") " +
                "Distance: " + Vector3.Distance(theTarget.position, context.transform.position));
			return true;
		} 

		return false;
    }

	public IList<InterPlayer> Players {
		get { return LevelManager.GetPlayers(); }
	}

	/// <summary>
	/// Resets the current quadrant angles.
	/// </summary>
	/// <param name="context">Sentry context we are editing.</param>
	protected void ResetActiveQuadrant(SentryNPCControl context) {
		//See what the first active quadrant is.
		for (var i = 0; i <= 3; i++) {
			if (context.activeQuadrants[i]) {
				//Now that we know the first, set up the defaults.
				context.currentQuadrantLower = i * 90;
				context.currentQuadrantUpper = context.currentQuadrantLower + 90;
				context.currentQuadrant = (LOSQuadrant)i;
				MuseLog.Log("--- Rotating To " + context.currentQuadrant + " ---");
				return;
			}
		}

		//If we made it here, then we have no active quads, so just set the next to zero. 
		context.currentQuadrantLower = 0;
		context.currentQuadrantUpper = 0;
	}


	/// <summary>
	/// Rotates the quadrant.
	/// </summary>
	/// <param Name="context">Context.</param>
	protected void RotateQuadrant(SentryNPCControl context) {
		// The search goes forward from the current quadrant to 3, then wraps through
		// ResetActiveQuadrant to the first active one. With a single active quadrant, the sentry
		// stays on it.
		for (int i = (int)context.currentQuadrant + 1; i <= 3; i++) {
			if (context.activeQuadrants[i]) {
				context.currentQuadrantLower = i * 90;
				context.currentQuadrantUpper = context.currentQuadrantLower + 90;
				context.currentQuadrant = (LOSQuadrant)i;
				MuseLog.Log("*** Rotating To " + context.currentQuadrant + " ***");
				return;
			}
		}
		ResetActiveQuadrant(context);
	}

	protected bool ScanForPlayer(SentryNPCControl context, int playerNumber) {
		if (LineOfSight(context, Players[playerNumber].transform)) {
			MuseLog.Log("Saw Player " + playerNumber + " for: " + (Time.time - context.lastSawPlayer[playerNumber]));
			//See how long we've been watching the player.
			if (context.lastSawPlayer[playerNumber] > 0.0f) {
				// A player must stay in view for at least attackDelay seconds of continuous
				// sighting before the sentry attacks. Losing sight resets the count to zero.
				if ((Time.time - context.lastSawPlayer[playerNumber]) >= context.attackDelay) {
					// This is cleared on attack so that a later return to scanning starts the
					// watch again.
					context.lastSawPlayer[playerNumber] = 0.0f;
					return true;
				} else {
					return false;	
				}
			} else {
				//Otherwise, just set it.
				context.lastSawPlayer[playerNumber] = Time.time;
				return false;
			}
		} else {
			context.lastSawPlayer[playerNumber] = 0.0f;
			return false;
		}	//End Line of Sight check
	} //End scan for player

	protected void TimedRotateLOS(SentryNPCControl context) {
		// The sentry holds its current quadrant while any player is in view, so a watched player
		// is not lost to the rotation timer mid-count.
		bool swapAngles = true;
			
		//See if we can see a player
		for (int i = 0, ct = Players.Count; i < ct; i++) {
			if (LineOfSight(context, Players[i].transform)) {
				swapAngles = false;
			}
		}

		//No players? rotate!
		if (swapAngles) {
			RotateQuadrant(context);
		}
	}
	
}

public class SpiderAttackStrategy : ActivatedLogicStrategy<SpiderControl> {

    protected SpiderAttackStrategy() { }

    public static readonly SpiderAttackStrategy Instance = new SpiderAttackStrategy();

    public override void Enter( SpiderControl context ) {
        base.Enter( context );
        context.effector.Active = true;
        (context.effector as Stunner).onHitPlayer = OnHit;
        context.startingPosition = context.cachedTransform.position;
        context.animationStrategy = AttackAnimationStrategy<SpiderControl>.Instance;
        context.animations.BlendAnimation( AnimType.ControlledFall , 1f , 3f );
        context.CreateDropLine();
    }

    public override void Exit( SpiderControl context ) {
        context.animations.BlendAnimation( AnimType.Idle , 1f , 3f );
        context.effector.Active = false;
        base.Exit( context );
    }

    public override void PlayerExited( SpiderControl context , InterPlayer player ) {
        // The spider retreats only once every activating player has left, not when the first one
        // does.
        if ( context.activation.players.Count == 0 ) { context.logicStrategy = SpiderRetreatStrategy.Instance; }
    }

    public override void FixedUpdate( SpiderControl context ) {
        context.Move( new Vector3( 0f , -context.fallSpeed * Time.deltaTime , 0f ) );
        if ( context.collidedBelow ) { context.logicStrategy = SpiderRetreatStrategy.Instance; }

        // The grab timer can expire during the drop, and the player is thrown without waiting for
        // the retreat.
        if ( context.timers[SpiderControl.GRAB_TIMER].FinishedThisFixedUpdate ) { context.ThrowGrabbedPlayer(); }

        context.UpdateDropLine();
    }

    public void OnHit( NuevoNPCControl stunner , Vector2 throwPower , PlayerCharacterControl hit ) {
        // The spider's drop grabs the player it hits, held for the effector's stun time.
        var self = stunner as SpiderControl;
        if ( self != null && self.grabbedPlayer == null ) { self.Grab( hit.playerObject , (self.effector as Stunner).stunTime ); }
    }
}
