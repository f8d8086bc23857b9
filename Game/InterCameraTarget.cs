/*
 * Shifts a camera target while it is inside camera zones: entering a CameraZone pushes that zone's
 * Offset and leaving removes the same Offset. CollectDependencies fills cameraTarget from this
 * object's components when it is not assigned.
 */
using UnityEngine;

public class InterCameraTarget : InterObject
{
    [SerializeField]
    public CameraTarget cameraTarget = null;
    public CameraTarget CameraTarget { get { return cameraTarget; } }

    protected override void CollectDependencies()
    {
        base.CollectDependencies();

        if (cameraTarget == null)
        {
            cameraTarget = this.MuseGetComponent<CameraTarget>();
        }
    }

    protected override void Enter(InterObject inter)
    {
        CameraZone zone = inter as CameraZone;
        if(zone != null)
        {
            this.CameraTarget.PushOffset(zone.Offset);
        }
    }
    
    protected override void Exit(InterObject inter)
    {
        CameraZone zone = inter as CameraZone;
        if(zone != null)
        {
            this.CameraTarget.RemoveOffset(zone.Offset);
        }
    }
}
