/*
 * Moves a subject object onto layer 16 when its switch group is activated or completed, and puts
 * back the layer it started on after a reset or failure. On completion it also sets a smoke
 * emitter's emission to zero, turns on a darkness renderer and moves direct children that are
 * still on the starting layer. Reset moves those children back and restores the emission but
 * leaves the darkness object active.
 */
using UnityEngine;

public class ColliderDeactivationResponder : SwitchResponder {

    [SerializeField]
    protected GameObject subject;

    private int initialLayer;
    
    [SerializeField]
    private ParticleEmitter smoke;

    [SerializeField]
    private MeshRenderer darkness;
    
    private float originalEmission;

    #region PRIVATE METHODS

    /// <summary>
    /// Records the starting layer and emission so that reset can restore them. Subject must already
    /// be set at this point.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        initialLayer = subject.layer;
        if (smoke != null) {
            originalEmission = smoke.maxEmission;
        }
    }

    protected override void DoActivationResponse(Switch s) {
		subject.layer = 16;
    }

    protected override void DoCompletionResponse(SwitchMaster master) {
        if (smoke != null) {
            smoke.maxEmission = 0;
        }
        
        subject.layer = 16;
        
        // Only direct children are visited. A child on any other layer keeps that layer, and reset
        // moves back only the children it finds on layer 16.
        foreach (Transform t in subject.transform) {
            if (t.gameObject.layer == initialLayer) {
                t.gameObject.layer = 16;
            }
        }

        if (darkness != null) {
            darkness.gameObject.active = true;
        }
    }
				
    protected override void DoResetResponse(SwitchMaster master) {
        MuseLog.Log("Shadow Collider Reset");
        subject.layer = initialLayer;
        foreach (Transform t in subject.transform) {
            if (t.gameObject.layer == 16) {
                t.gameObject.layer = initialLayer;
            }
        }
        
        if (smoke != null) {
            smoke.maxEmission = originalEmission;
        }
    }

    protected override void DoSwitchFailedResponse(Switch s) {
        subject.layer = initialLayer;
    }

    protected override void CollectDependencies() {
        respondInSteps = false;
        base.CollectDependencies();
        if (subject == null) {
            subject = gameObject;
        }
    }

    #endregion

    private void Respond(SwitchMaster m) {
        subject.layer = 16;
    }
}
