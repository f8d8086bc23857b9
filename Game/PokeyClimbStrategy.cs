/*
 * Spike climbing for the pokey character. CanTransition decides whether climbing can start inside
 * a spike region, either onto an existing spike or, with no usable spike, as a native climb at a
 * slotted point. The climb animation's signal spawns spike objects in the hands, and Update plays
 * sounds while one is held. SpikeClimbDone detaches those spikes and registers them with the
 * region. ClimbUp and ClimbDown choose a spike one or two slots away and restart the climb, and
 * Exit destroys any spike objects still held.
 */
using UnityEngine;

public class PokeyClimbStrategy : ClimbLogicStrategy<PokeyCharacterControl>
{
    public static readonly PokeyClimbStrategy Instance = new PokeyClimbStrategy();

    /// <summary>
    /// Vertical gap between neighbouring spikes, used to check that a spike above or below still
    /// fits inside the region.
    /// </summary>
    private const float POKEY_SPIKE_OFFSET = 0.9f;

    protected PokeyClimbStrategy()
    {
        // Links the animation's spawn-spike signal to PokeySpawnSpike, which creates the spike
        // objects held in the hands.
        AddAnimationSignal(AnimationSignalNames.POKEY_SPAWN_SPIKE, PokeySpawnSpike);
    }

    public override void Enter(PokeyCharacterControl context)
    {
        // Resets the per-climb flags; PokeySpawnSpike reads hasClimbed to decide whether to spawn
        // a second, initial spike.
        context.firstSpike = true;
        context.hasClimbed = false;
        // Facing is 0 degrees on a left wall and 180 otherwise; it is set again after either entry
        // path and written to the graphics rotation.
        context.turnTarget = ((!context.spikeRegion.leftWall) ? 180 : 0);
        // pokeyNativeClimb is set by CanTransition when no existing spike is usable. In that case
        // the controller moves to the saved slotted point and climbing starts directly, without
        // running the base entry.
        if (context.pokeyNativeClimb)
        {
            context.animationStrategy = ClimbAnimationStrategy<PokeyCharacterControl>.Instance;
            context.climbStartPosition = context.initialClimbPoint;
            context.MoveControllerTo(context.climbStartPosition);
            StartClimbing(context);
        }
        else
        {
            base.Enter(context);
        }
        context.turnTarget = ((!context.spikeRegion.leftWall) ? 180 : 0);
        context.graphicsObject.eulerAngles = new Vector3(0f, (float)context.turnTarget, 0f);
    }

    public override void Exit(PokeyCharacterControl context)
    {
        // A spike still held in a hand was never placed, so its object is destroyed and the
        // reference cleared.
        base.Exit(context);
        if (context.instantiatedClimbSpike != null)
        {
            Object.Destroy(context.instantiatedClimbSpike.gameObject);
            context.instantiatedClimbSpike = null;
        }
        if (context.initialClimbSpike != null)
        {
            Object.Destroy(context.initialClimbSpike.gameObject);
            context.initialClimbSpike = null;
        }
    }

    public override bool CanTransition(PokeyCharacterControl context)
    {
        // Requires the grab timer to be finished and the character not already on a ledge or
        // climbing. The current state must also be both in a spike zone and climbable. activeSpike
        // and nextSpike are cleared before the search.
        if (context.timers["climbGrabTimer"].Finished && context.logicStrategy != context.ledgeStrategy && context.logicStrategy != context.climbStrategy && context.states.currentState.inSpikeZone && context.states.currentState.canClimb)
        {
            context.activeSpike = (context.nextSpike = null);
            context.spikeRegion = context.playerObject.ActOn<InterSpikeRegion>();
            if (context.spikeRegion != null)
            {
                Vector3 playerPosition = context.characterController.transform.position;
                Vector3 climbPoint = playerPosition;
                float y = context.playerObject.TypeData.climbOffset.y;
                // Rejects a player below the region's bottom, or one whose y plus 1.5 is above the
                // top. For example, with TopY 10 a player at y 9 is rejected because 10.5 > 10.
                if (playerPosition.y < context.spikeRegion.BottomY || playerPosition.y + 1.5f > context.spikeRegion.TopY)
                {
                    return false;
                }
                // The grip point is the player position lowered by the type's climbOffset.y and
                // snapped to the nearest slot; a slot of -1 means it lies in no slot.
                climbPoint.y -= y;
                climbPoint = context.spikeRegion.ClosestSlottedPosition(climbPoint);
                int slotForPosition = context.spikeRegion.GetSlotForPosition(climbPoint);
                if (slotForPosition == -1)
                {
                    return false;
                }
                if (context.spikeRegion.HasSpikes)
                {
                    // Only when the base check fails does the spike in the snapped slot, if any,
                    // become the active spike here.
                    if (!base.CanTransition(context))
                    {
                        InterWallSpike interWallSpike = context.spikeRegion[slotForPosition];
                        if (interWallSpike != null)
                        {
                            context.activeSpike = interWallSpike;
                        }
                    }
                    if (context.activeSpike != null)
                    {
                        Vector3 position = context.activeSpike.position;
                        float gripY = position.y + y;
                        float nextSpikeY = position.y + 0.9f;
                        // The existing spike is usable only if the grip below it is at or above
                        // the region bottom and the position 0.9 higher stays at or under the top.
                        // For example, a spike at y 5 with TopY 5.5 fails because 5.9 > 5.5.
                        if (gripY < context.spikeRegion.BottomY || nextSpikeY > context.spikeRegion.TopY)
                        {
                            return false;
                        }
                        context.nextSpike = context.spikeRegion.NextSpike(context.activeSpike);
                        context.pokeyNativeClimb = false;
                        return true;
                    }
                }
                // Without a usable spike, a native climb needs contact with the region's own climb
                // rigidbody and a valid slot 0.9 above the snapped point. The point is saved for
                // Enter.
                if (context.isCollide && context.spikeRegion.climbRigidbody == context.contactingRigidbody)
                {
                    Vector3 pointAbove = climbPoint;
                    pointAbove.y += 0.9f;
                    int slotForPosition2 = context.spikeRegion.GetSlotForPosition(pointAbove);
                    if (slotForPosition2 == -1)
                    {
                        return false;
                    }
                    context.initialClimbPoint = climbPoint;
                    context.pokeyNativeClimb = true;
                    return true;
                }
            }
        }
        return false;
    }

    public override void Update(PokeyCharacterControl context)
    {
        // Sounds play only while a spawned spike is still held in a hand.
        if (context.instantiatedClimbSpike != null)
        {
            // With no spikes registered yet, the first-spike and celebrate sounds play once, and
            // the flag then stops the hand sounds below for this spike.
            if (context.spikeRegion.SpikeCount == 0 && !context.hasPlayedSpikeSound)
            {
                context.soundManager.Play(SoundType.FirstSpike);
                context.soundManager.Play(SoundType.Celebrate);
                context.hasPlayedSpikeSound = true;
            }
            // Otherwise, the hand-specific pair of sounds, offset by the handedness value, plays
            // once the climb animation passes 95 percent.
            if (!context.hasPlayedSpikeSound && (double)GetClimbAnimationProgress(context) > 0.95)
            {
                context.soundManager.Play((SoundType)(9 + (int)context.currentSpikeHandedness));
                context.soundManager.Play((SoundType)(19 + (int)context.currentSpikeHandedness));
                context.hasPlayedSpikeSound = true;
            }
        }
        base.Update(context);
    }

    /// <summary>
    /// Moves on only if a spike 0.9 above the active one is below TopY. If climbingUp is already
    /// set, only the hand alternates. Otherwise the target is two spikes up and needs 1.8 of room.
    /// For example, with the active spike at 3 and TopY 4.5, 3.9 passes but 4.8 fails, so the climb
    /// stops there.
    /// </summary>
    protected override void ClimbUp(PokeyCharacterControl context)
    {
        float climbOffset_ = POKEY_SPIKE_OFFSET;
        Vector3 upperSpikePosition = context.activeSpike.position;
        upperSpikePosition.y += climbOffset_;
        if (upperSpikePosition.y < context.spikeRegion.TopY)
        {
            context.nextSpike = context.spikeRegion.NextSpike(context.activeSpike);
            if (context.climbingUp)
            {
                context.NextClimbHand();
            }
            else
            {
                upperSpikePosition.y += climbOffset_;
                if (!(upperSpikePosition.y < context.spikeRegion.TopY))
                {
                    return;
                }
                context.nextSpike = context.spikeRegion.NextSpike(context.nextSpike);
            }
            context.hasClimbed = true;
            StartClimbing(context);
        }
    }

    /// <summary>
    /// Mirror of ClimbUp using PreviousSpike and BottomY. When climbingDown is not already set, the
    /// target is two spikes down and needs 1.8 of room below the active spike.
    /// </summary>
    protected override void ClimbDown(PokeyCharacterControl context)
    {
        float climbOffset_ = POKEY_SPIKE_OFFSET;
        Vector3 lowerSpikePosition = context.activeSpike.position;
        lowerSpikePosition.y -= climbOffset_;
        if (lowerSpikePosition.y > context.spikeRegion.BottomY)
        {
            context.nextSpike = context.spikeRegion.PreviousSpike(context.activeSpike);
            if (context.climbingDown)
            {
                context.NextClimbHand();
            }
            else
            {
                lowerSpikePosition.y -= climbOffset_;
                if (!(lowerSpikePosition.y > context.spikeRegion.BottomY))
                {
                    return;
                }
                context.nextSpike = context.spikeRegion.PreviousSpike(context.nextSpike);
            }
            context.hasClimbed = true;
            StartClimbing(context, climbUpwards: false);
        }
    }

    protected override void SpikeClimbDone(PokeyCharacterControl context)
    {
        // The spike carried in the hand is placed and registered as nextSpike. On a climb that
        // spawned an initial spike, that spike is also placed and becomes activeSpike.
        if (context.instantiatedClimbSpike != null)
        {
            context.nextSpike = context.spikeRegion.RegisterSpike(PlaceSpike(context));
            if (context.initialClimbSpike != null)
            {
                context.activeSpike = context.spikeRegion.RegisterSpike(PlaceSpike(context, context.initialClimbSpike));
                context.initialClimbSpike = null;
            }
        }
        // Cleared in every case so Update and Exit stop treating a spike as held.
        context.instantiatedClimbSpike = null;
        base.SpikeClimbDone(context);
    }

    protected override AnimType GetClimbingAnimation(PokeyCharacterControl context)
    {
        // Takes the hand's spike climb animation and shifts it by two in the animation enum when a
        // next spike exists.
        AnimType climbAnimation = context.GetSpikeClimbAnimForHand();
        if (context.nextSpike != null)
        {
            climbAnimation = (AnimType)((int)climbAnimation + 2);
        }
        return climbAnimation;
    }

    private InterWallSpike PlaceSpike(PokeyCharacterControl context)
    {
        return PlaceSpike(context, context.instantiatedClimbSpike);
    }

    private InterWallSpike PlaceSpike(PokeyCharacterControl context, GameObject spike)
    {
        Transform transform = spike.transform;
        InterWallSpike component = spike.GetComponent<InterWallSpike>();
        // Unparents the spike from the hand and sets its world x to 0, keeping y and z. Its y
        // rotation becomes 180 on a left wall and 0 otherwise.
        transform.parent = null;
        Vector3 position = transform.position;
        Vector3 localEulerAngles = transform.localEulerAngles;
        position.x = 0f;
        localEulerAngles.y = (context.spikeRegion.leftWall ? 180 : 0);
        transform.position = position;
        transform.localEulerAngles = localEulerAngles;
        return component;
    }

    private void PokeySpawnSpike(NuevoCharacterControl icontext, AnimationEvent ev)
    {
        // Called from the climb animation. It marks the new spike's sound as unplayed and spawns a
        // spike in the current hand. While nothing has been climbed and there is no active spike,
        // it also spawns one in the other hand, (current + 1) % 2.
        PokeyCharacterControl pokeyCharacterControl = icontext as PokeyCharacterControl;
        pokeyCharacterControl.hasPlayedSpikeSound = false;
        pokeyCharacterControl.instantiatedClimbSpike = SpawnSpikeForHand(pokeyCharacterControl);
        if (!pokeyCharacterControl.hasClimbed && pokeyCharacterControl.activeSpike == null)
        {
            pokeyCharacterControl.initialClimbSpike = SpawnSpikeForHand(pokeyCharacterControl, (Handedness)(((int)pokeyCharacterControl.currentSpikeHandedness + 1) % 2));
        }
    }

    private GameObject SpawnSpikeForHand(PokeyCharacterControl context)
    {
        return SpawnSpikeForHand(context, context.currentSpikeHandedness);
    }

    private GameObject SpawnSpikeForHand(PokeyCharacterControl context, Handedness hand)
    {
        GameObject gameObject = (GameObject)Object.Instantiate(context.climbSpikePrefab);
        Transform transform = gameObject.transform;
        // On a wall that is not the left wall, the spike is rotated 180 degrees about x before
        // being attached at the hand's local origin.
        if (!context.spikeRegion.leftWall)
        {
            Vector3 localEulerAngles = transform.localEulerAngles;
            localEulerAngles.x = 180f;
            transform.localEulerAngles = localEulerAngles;
        }
        gameObject.transform.parent = context.GetTransformForHand(hand);
        gameObject.transform.localPosition = MathLib.V3Zero;
        return gameObject;
    }
}
