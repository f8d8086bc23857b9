/*
 * A trigger holding a fixed 2D force that players sum through EnvironmentForce while the force
 * state is active.
 */
using UnityEngine;

public class InterForce : InterObject {
    [SerializeField]
    private Vector2 _force;
    public Vector2 force {
        get {
            return _force;
        }
    }
    public override CState GetPlayerState() {
        return CState.EForce;
    }
    
}
