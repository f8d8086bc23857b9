/*
 * Simulates a vine made of a chain of InterVine segments that up to two characters can hold at
 * once. Held segments are control points whose rotation follows a sine swing. Swing and SetPower
 * add power that decays with time since the last push, while the other segments ease toward
 * rotations passed along from their neighbours. SignalAttach reserves a VineContext and parents
 * its locator to a segment, MovePlayer climbs it across segments and SignalDetach frees it.
 * DoLateUpdate runs DoVine and writes segment angles while a push is recent or ForceLateUpdate is
 * set; Awake must succeed first or the component disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public enum VineAxis { X, Y, Z }

public class VineManager : ManagedCode
{
    #region Constants

    /// <summary>
    /// Swing power removed per second of climbing in MovePlayer, e.g. 30 × 0.02 s = 0.6 per call at
    /// 50 frames per second.
    /// </summary>
    private const float VINE_DAMPEN = 30.0f;

    #endregion

    #region Inspector Elements

    private InterVine[] _vines;
    [SerializeField]
    private Transform playerLocator;
    [SerializeField]
    private Transform playerLocator2;
    [SerializeField]
    private VineAxis vineAxis;

    // used to control some polish aspects of the vine.
    [SerializeField]
    private float vineStiffness = 1.05f;
    [SerializeField]
    private float vineDownStiffness = 0.75f;
    [SerializeField]
    private float smoothTime = 0.15f;
    /// <summary>
    /// Unit vector picked from vineAxis in Awake so that a scalar segment rotation lands on one
    /// Euler axis.
    /// </summary>
    private Vector3 vineAxisMul = Vector3.zero;

    public float jumpAmplification = 1;
    [SerializeField]
    private Vector3 angleAdjustment = Vector3.zero;
    /// <summary>
    /// Angular rate of the swing sine rather than a duration: one full cycle takes 2π / swingPeriod
    /// seconds, about 6.3 s at 1. Zero or less skips the swing step in DoVine.
    /// </summary>
    public float swingPeriod = 1.0f;
    /// <summary>
    /// Below this power Swing treats the vine as at rest and restarts the swing phase instead of
    /// pumping it.
    /// </summary>
    private float vineDeadSpeed = 1.0f;
    public float maxPower = 50;
    private float stopTimer = 10.0f;
    /// <summary>
    /// Power lost per frame is stopTimer × speedDecay × dt, so decay grows with time since the last
    /// push: at 10 it removes 5t² power in t seconds, so 20 power is gone after 2 s.
    /// </summary>
    public float speedDecay = 10.0f;
    /// <summary>
    /// DoLateUpdate simulates only while stopTimer is below this; with both at 10 by default, the
    /// vine stays idle until a push resets stopTimer.
    /// </summary>
    public float stallTimer = 10.0f;

    #endregion


    //Encapsulated values for accessing vines
    public InterVine[] Vines
    {
        get
        { return _vines; }
        protected set
        { _vines = value; }
    }

    public int AttachedCount
    {
        get
        {
            int count = 0; ;
            if (payload0.reserved)
                count++;
            if (payload1.reserved)
                count++;
            return count;
        }
    }


    private float swingVelocity;
    public AudioSource leftCreak;
    public AudioSource rightCreak;

    //Local values
    private float swingPower;
    private float swingTimer;
    private float swingPong;
    private float swingPongDerivative;
    public float rootVelocityInheritance;
    private float rootVelocity;

    //Individual Vine information
    private List<Vector3> vineAngles;
    private List<Vector3> lastVineAngles;
    public SkinnedMeshRenderer vineSkin;

    private VineContext payload0;
    private VineContext payload1;

    private VineContext[] payloads;

    protected override void Awake()
    {
        base.Awake();
        if (playerLocator == null || playerLocator2 == null)
        {
            MuseLog.LogError("playerLocator or playerLocator2 not set on VineManager in " + gameObject.name + ". Disabling.");
            enabled = false;
            return;
        }

        int vinesCount = _vines.Length;
        if (vinesCount == 0)
        {
            MuseLog.LogError("Vinemanager in " + gameObject.name + " has no Vines attached. Disabling.");
            enabled = false;
            return;
        }

        vineAngles = new List<Vector3>(vinesCount);
        lastVineAngles = new List<Vector3>(vinesCount);
        for (int i = 0; i < vinesCount; i++)
        {
            _vines[i].segmentID = i;
            vineAngles.Add(angleAdjustment);
            lastVineAngles.Add(angleAdjustment);
        }

        payload0 = new VineContext(playerLocator);
        payload1 = new VineContext(playerLocator2);

        payloads = new VineContext[]{
		payload0,
		payload1,
		};

        switch (vineAxis)
        {
            case VineAxis.X: vineAxisMul.x = 1; break;
            case VineAxis.Y: vineAxisMul.y = 1; break;
            case VineAxis.Z: vineAxisMul.z = 1; break;
        }
    }

    /// <summary>
    /// Does nothing if already enabled. resetRoot stays set until Deactivate, so DoLateUpdate snaps
    /// the first segment's parent to angleAdjustment on every late update until then.
    /// </summary>
    public void Activate(bool resetRoot)
    {
        if (!enabled)
        {
            this.resetRoot = resetRoot;
            foreach (InterVine vine in Vines)
            {
                vine.enabled = true;
            }
            enabled = true;
        }
    }

    public void Deactivate()
    {
        if (enabled)
        {
            // DetachAll only calls Reset on each holding character; it does not clear reserved
            // itself.
            DetachAll();
            resetRoot = false;
            foreach (InterVine vine in Vines)
            {
                vine.enabled = false;
            }
            enabled = false;
        }
    }

    private void DetachAll()
    {
        for (int i = 0, l = payloads.Length; i < l; i++)
        {
            VineContext payload = payloads[i];
            if (payload.reserved)
                payload.character.Reset();
        }
    }

    [SerializeField]
    private bool ForceLateUpdate = false;
    private bool resetRoot = false;

    public override void DoLateUpdate()
    {
        if (resetRoot)
        {
            _vines[0].cachedTransform.parent.eulerAngles = angleAdjustment;
        }

        //If it is not active the vine should not waste resources doing anything.
        if (ForceLateUpdate || stopTimer < stallTimer)
        {
            DoVine();

            int count = _vines.Length;
            for (int i = 0; i < count; i++)
            {
                _vines[i].cachedTransform.eulerAngles = vineAngles[i];
            }

            for (int i = 0; i < payloads.Length; i++)
            {
                VineContext payload = payloads[i];
                if (payload.reserved)
                {
                    // Velocity is the locator's world displacement over this frame's deltaTime;
                    // SignalAttach seeds lastPosition so the first sample starts from the attach
                    // point. movingRight means positive world z.
                    payload.velocity = (payload.locator.position - payload.lastPosition) / Time.deltaTime;
                    payload.movingRight = payload.velocity.z > 0;
                    payload.lastPosition = payload.locator.position;
                }
            }
        }
    }

    /// <summary>
    /// Advances one step: segments not held ease toward rotations propagated from their neighbours,
    /// held segments take the previous step's swing value, then phase, power and root rotation
    /// advance. While the first segment is outside CameraActiveRegion it returns early, which also
    /// freezes swingTimer and stopTimer.
    /// </summary>
    public void DoVine()
    {
        Vector3 newAngle = MathLib.V3Zero;

        // We may fall far away from the camera, but the animation is still running.
        if (!CameraActiveRegion.IsActive(_vines[0].cachedTransform.position))
        {
            if (vineSkin != null)
                vineSkin.updateWhenOffscreen = false;
            return;
        }
        if (vineSkin && swingPower > 0.0f)
        {
            vineSkin.updateWhenOffscreen = true;
        }

        int payloadCount = _vines.Length;
        int control = payload0.controlPoint;
        int control2 = payload1.controlPoint;
        // With one holder, both control indices name that holder's segment; with none, both use
        // payload1's controlPoint.
        if (!payload0.reserved)
            control = control2;
        else if (!payload1.reserved)
            control2 = control;


        for (int i = 0; i < payloadCount; i++)
        {

            lastVineAngles[i] = vineAngles[i];
            //Get this segment
            InterVine vh = _vines[i];

            // When this vine is not controlled by player...
            if (i != control && i != control2)
            {

                float newRotation = 0;
                // If we are below both control points (above both if y axis is negative)
                if (i > control && i > control2 && i > 0)
                {
                    InterVine vh2 = _vines[i - 1];
                    // Below both control points the target is vineStiffness times the segment
                    // above, so rotation grows going down: a segment above at 10 with stiffness
                    // 1.05 gives 10.5, and the next 11.025 once it settles.
                    newRotation = vineStiffness * vh2.setRotation;
                }
                else if (i < control && i < control2 && i + 1 < payloadCount)
                {
                    InterVine vh2 = _vines[i + 1];
                    newRotation = vineStiffness * vh2.setRotation;
                }

                // otherwise find out which rotation to use
                else if (i > 0 && i + 1 < payloadCount)
                {
                    InterVine top = _vines[i - 1];
                    InterVine bottom = _vines[i + 1];
                    // Between the two control points the neighbours are blended by distance from
                    // control. E.g. control 1, control2 5, i 3: diff 2, dist 4, bottomWeight 0.5,
                    // topWeight 0.5, so the target is 0.5 × vineDownStiffness × top + 0.5 ×
                    // vineStiffness × bottom.
                    int diff = i - control;
                    float dist = MathLib.Abs(control - control2);

                    float topWeight = 0;
                    float bottomWeight = 0;

                    if (diff < 0)
                    {
                        topWeight = -diff / dist;
                        bottomWeight = 1 - topWeight;
                    }
                    else
                    {
                        bottomWeight = diff / dist;
                        topWeight = 1 - bottomWeight;
                    }
                    newRotation = topWeight * vineDownStiffness * top.setRotation;
                    newRotation += bottomWeight * vineStiffness * bottom.setRotation;
                }

                // If the new rotation is assigned (so not at its top or end)
                if (newRotation != vh.setRotation)
                {
                    // SmoothCD eases toward the target over smoothTime, keeping its running rate
                    // in the segment's vineVelocity. The angle is (setRotation + rootVelocity) on
                    // the chosen axis plus angleAdjustment, e.g. 10 + 2 on Z with adjustment (0,
                    // 90, 0) gives (0, 90, 12).
                    vh.setRotation = MathExtension.SmoothCD(vh.setRotation, newRotation, ref vh.vineVelocity, smoothTime, Time.deltaTime);
                    MathLib.Set(ref newAngle, vh.setRotation + rootVelocity);
                    MathLib.Mul(ref newAngle, vineAxisMul);
                    MathLib.Add(ref newAngle, angleAdjustment);
                    vineAngles[i] = newAngle;
                }
            }
            else if (needsUpdate)
            {
                MathLib.Set(ref newAngle, vh.setRotation);
                MathLib.Mul(ref newAngle, vineAxisMul);
                MathLib.Add(ref newAngle, angleAdjustment);
                lastVineAngles[i] = vineAngles[i];
                vineAngles[i] = newAngle;
            }
        }
        // Cleared after the loop, so each held segment takes the swing rotation.
        needsUpdate = false;
		
        if (swingPeriod > 0)
        {
            swingTimer += Time.deltaTime;
            stopTimer += Time.deltaTime;
            swingPong = Mathf.Sin(swingTimer * swingPeriod);
            swingPongDerivative = Mathf.Cos(swingTimer * swingPeriod);
            swingVelocity = swingPower * swingPong;
            _vines[control].setRotation = swingVelocity;
            _vines[control2].setRotation = swingVelocity;
            rootVelocity = rootVelocityInheritance * swingVelocity;
            needsUpdate = true;
            // SetPower and a restarting Swing add power without a clamp; this step brings it back
            // into [0, maxPower] while subtracting the decay.
            swingPower = MathLib.Clamp(swingPower - stopTimer * speedDecay * Time.deltaTime, 0, maxPower);
        }
    }

    /// <summary>
    /// Targets at or past the last index are ignored, leaving controlPoint and parent unchanged;
    /// otherwise the locator is parented to that segment's transform.
    /// </summary>
    private void MoveToSegment(int target, VineContext payload)
    {
        if (target < _vines.Length)
        {
            payload.controlPoint = target;
            payload.locator.parent = _vines[payload.controlPoint].cachedTransform;
        }
    }

    /// <summary>
    /// Starts the phase where sin is 0, so the swing begins from centre: π / swingPeriod (cosine
    /// -1) for non-negative power, 0 (cosine +1) for negative. Restarting the stall clock resumes
    /// simulation and makes decay start slow.
    /// </summary>
    public void SetPower(float power)
    {
        swingTimer = (power >= 0) ? (Mathf.PI / swingPeriod) : 0;
        swingPower += MathLib.Abs(power);
        stopTimer = 0;
    }

    /// <summary>
    /// A nearly still vine is restarted as in SetPower with five times the push. Otherwise a push
    /// adds power only when its sign opposes the swing cosine, the pairing SetPower starts with,
    /// and a wind push outside that phase drains it. E.g. power 20 plus an in-phase push of 3 gives
    /// 35, which exceeds half of a maxPower of 50 and plays a creak.
    /// </summary>
    public void Swing(float power, VineContext context, bool wind)
    {
        if (swingPower < vineDeadSpeed)
        {
            swingTimer = (power >= 0) ? (Mathf.PI / swingPeriod) : 0;
            swingPower += MathLib.Abs(power * 5);
            stopTimer = 0;
            stopTimer = 0;
        }
        else
        {
            // Disclaimer: If this check stops working there is now a property on this class called VineAxis... use this bastard instead.
            float newPower = MathLib.Abs(power * 5);
            if (power > 0 && swingPongDerivative < 0 || power < 0 && swingPongDerivative > 0)
            {
                swingPower = MathLib.Clamp(swingPower + newPower, 0, maxPower);
                stopTimer = 0;
            }
            else if (wind)
            {
                swingPower = MathLib.Clamp(swingPower - newPower, 0, maxPower);
                stopTimer = 0;
            }
        }
        if (swingPower > maxPower * 0.5f)
        {
            if (swingPongDerivative < 0)
                PlayCreakLeft();
            else
                PlayCreakRight();
        }
    }

    /// <summary>
    /// Only reports whether a hand context is free; segID is not read and nothing is reserved.
    /// </summary>
    public bool GrabVine(int segID)
    {
        //if the vine is reserved, then return failure to grab
	
        return !(payload0.reserved && payload1.reserved);
    }

    public void MovePlayer(float val, VineContext payload)
    {

        // Each call damps swing power by VINE_DAMPEN × dt, and the recursion below repeats it, so
        // crossing a segment boundary damps more than once in a frame.
        swingPower = MathLib.Clamp(swingPower - VINE_DAMPEN * Time.deltaTime, 0, maxPower);
        if (val >= 0)
        {
            // Local y runs from 0 at the top of the current segment to -boxCollider.size.y at its
            // bottom; positive val climbs. E.g. y -0.2, val 0.5: the locator moves to the bottom
            // (-1 for size 1) of the segment above and recurses with 0.3, ending at -0.7.
            if (payload.locator.localPosition.y + val > 0)
            {
                if (payload.controlPoint > 0)
                {
                    float remainder = -payload.locator.localPosition.y;
                    MoveToSegment(payload.controlPoint - 1, payload);
                    payload.locator.localPosition = new Vector3(0, -_vines[payload.controlPoint].boxCollider.size.y, 0);
                    MovePlayer(val - remainder, payload);
                }
                else
                    payload.locator.localPosition = MathLib.V3Zero;
            }
            else
                payload.locator.localPosition = new Vector3(0, payload.locator.localPosition.y + val, 0);
        }
        else
        {
            // Climbing down mirrors this: e.g. size 1, y -0.9, val -0.3 passes -1, remainder is
            // -0.1, so the locator moves to the next segment at 0 and recurses with -0.2. The top
            // and last segments clamp instead, and every branch zeroes local x and z.
            if (payload.locator.localPosition.y + val < -_vines[payload.controlPoint].boxCollider.size.y)
            {
                if (payload.controlPoint < _vines.Length - 1)
                {
                    float remainder = -_vines[payload.controlPoint].boxCollider.size.y - payload.locator.localPosition.y;
                    MoveToSegment(payload.controlPoint + 1, payload);
                    payload.locator.localPosition = Vector3.zero;
                    MovePlayer(val - remainder, payload);
                }
                else
                    payload.locator.localPosition = new Vector3(0, -_vines[payload.controlPoint].boxCollider.size.y, 0);
            }
            else
                payload.locator.localPosition = new Vector3(0, payload.locator.localPosition.y + val, 0);
        }
    }

    //Reserves a payload and links the players PlayerCharacterControl
    public VineContext SignalAttach(int segmentId, PlayerCharacterControl character)
    {
        // Returns null when both contexts are reserved, so callers must check. An out-of-range
        // segmentId keeps the context's previous controlPoint and parent.
        VineContext playload = NextAvailablePayload;
        if (playload != null)
        {

            Transform characterVisual = character.graphicsObject.cachedTransform;
            playload.reserved = true;
            playload.character = character;

            MoveToSegment(segmentId, playload);

            //
            // SELECT THE HAND
            //
            Vector3 playerLocation = characterVisual.position;
            playerLocation += characterVisual.up * 1.2f;
            playerLocation += characterVisual.forward * character.playerObject.TypeData.vineOffset;

            //
            //  Adjust the player to stick to the vine
            //
            Vector3 adjustment = playerLocation - _vines[playload.controlPoint].boxCollider.transform.position;
            float adjustmentFloat;
            switch (vineAxis)
            {
                case VineAxis.X:
                    adjustmentFloat = Vector3.Dot(_vines[playload.controlPoint].boxCollider.transform.up, adjustment);
                    adjustment.x = adjustment.z = 0;
                    adjustment.y = adjustmentFloat;
                    break;
                case VineAxis.Y:
                    adjustmentFloat = Vector3.Dot(_vines[playload.controlPoint].boxCollider.transform.forward, adjustment);
                    adjustment.x = adjustment.y = 0;
                    adjustment.z = adjustmentFloat;
                    break;
                case VineAxis.Z:
                    adjustmentFloat = Vector3.Dot(_vines[playload.controlPoint].boxCollider.transform.right, adjustment);
                    adjustment.y = adjustment.z = 0;
                    adjustment.x = adjustmentFloat;
                    break;
            }
            playload.locator.localPosition = adjustment;

            playload.lastPosition = playload.locator.position;
        }
        return playload;
    }

    //PlayerController calls this to remove the player from the vine
    public void SignalDetach(VineContext payload)
    {
        // When nobody holds the vine, DoVine swings around payload1's controlPoint, which this
        // resets to 0; the locator keeps its last parent.
        payload.controlPoint = 0;
        payload.reserved = false;
    }

    private void PlayCreakLeft()
    {
        if (leftCreak != null && !leftCreak.isPlaying)
            leftCreak.Play();
    }

    private void PlayCreakRight()
    {
        if (rightCreak != null && !rightCreak.isPlaying)
            rightCreak.Play();
    }

    // Returns the next vine payload or null
    private VineContext NextAvailablePayload
    {
        get
        {
            if (!payload0.reserved)
                return payload0;

            if (!payload1.reserved)
                return payload1;

            return null;
        }
    }

    public VineAxis VineAxis
    {
        get
        {
            return vineAxis;
        }
    }

	/// <summary>
	/// Set by each swing step at the end of DoVine and consumed by the held-segment branch of the
	/// next DoVine call.
	/// </summary>
	private bool needsUpdate = false;
}
