/*
 * Drives an NPC that clings to nearby geometry. Each call looks for colliders around it, pulls it
 * toward the first one found and moves it along its desired direction at the type's climb speed.
 * Once contact is lost, it keeps sticking to the last collider with a grip that fades over time
 * until gravity takes over. It also records the frame the edge was found, so DoEdgeStick can step
 * back on that frame.
 */
using UnityEngine;

public class ClimbMovementStrategy<ContextT> : MovementStrategy<ContextT> where ContextT : NuevoNPCControl {

    protected ClimbMovementStrategy() { }

    public static readonly ClimbMovementStrategy<ContextT> Instance = new ClimbMovementStrategy<ContextT>();

    /// <summary>
    /// Prefers flying, then walking, then jumping; it stays climbing only when the goal and type
    /// allow none of those.
    /// </summary>
    public override IMovementStrategy<ContextT> SelectNextStrategy( ContextT context ) {
        if ( Can( context , MovementMode.Fly ) ) {
            return FlyMovementStrategy<ContextT>.Instance;
        } else if ( Can( context , MovementMode.Walk ) ) {
            return WalkMovementStrategy<ContextT>.Instance;
        } else if ( Can( context , MovementMode.Jump ) ) {
            return JumpMovementStrategy<ContextT>.Instance;
        }

        return this;
    }

    public override void CalculateVelocity( ContextT context ) {
        // The value -12 is a bitmask with every layer set except layers 0, 1 and 3.
        int layerMask = -12;
		var other = Physics.OverlapSphere( context.transform.position,
                context.characterController.radius * 1.2f, layerMask );
		// The search radius is 1.2 × controller radius. Only the first collider found is used, and
		// the grip is reset to full while touching.
		if ( other.Length > 0 ) {
			context.accumulatedForce = Vector3.zero;
			for (int i = 0; i < other.Length && i < 1; i++) {
				context.lastCling = other[i];
				StickTo( context, context.lastCling, context.characterController.radius * 1.5f );
			}
			context.climbEdgeFound = false;
			context.stickPower = 1.0f;
			context.velocity += context.desiredDirection * context.npcType.climbSpeed;
			return;
		} else if ( context.lastCling != null ) {
			if ( !context.climbEdgeFound ) {
				context.climbEdgeFound = true;
				context.edgeFoundAt = Time.frameCount;
			}
			// stickPower falls by 2 per second from 1.0, so the fading grip lasts about 0.5 s. Its
			// ray range, radius × stickPower × 2, shrinks from 2 radii toward zero; for example,
			// it is 1 radius at stickPower 0.5.
			if ( context.stickPower > 0.0f ) {
				StickTo( context, context.lastCling, context.characterController.radius * context.stickPower * 2.0f );
				context.velocity += context.desiredDirection * context.npcType.climbSpeed;
				context.stickPower -= Time.deltaTime * 2f;
				return;
			}
		} 
		context.ApplyGravity();
	}

    public override IAnimationStrategy<ContextT> SelectAnimationStrategy( ContextT context ) {
        return IdleAnimationStrategy<ContextT>.Instance;
    }

    public override MovementMode Mode { get { return MovementMode.Climb; } }

    public override void DoEdgeStick( ContextT context ) {
        // Runs only on the frame the edge was first lost: it moves the NPC back to lastPosition
        // and flags the edge.
        if ( context.climbEdgeFound && context.edgeFoundAt == Time.frameCount ) {
			context.Move( context.lastPosition - context.transform.position );
			context.movementFlags |= NpcMoveFlags.Edge;
        }
    }

	/// <summary>
	/// Casts a ray from just ahead of the NPC toward the collider's nearest bounds point, then
	/// pushes velocity against the hit surface normal, scaled by the current stickPower.
	/// </summary>
	void StickTo(ContextT context, Collider c, float range) {
		var p = c.ClosestPointOnBounds(context.transform.position);
		var ray = new Ray(context.transform.position + context.desiredDirection * context.characterController.radius,
				p - context.transform.position);	
		RaycastHit hit;
		c.Raycast(ray, out hit, range);
		context.velocity -= hit.normal * context.stickPower;
	}
}
