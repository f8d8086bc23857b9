/*
 * Catches a player who enters and holds them at the mushroom's collider centre while its animation
 * plays. It then launches them along the mushroom's up axis. Only one player is held at a time;
 * DoThrow releases the hold, throws the player and plays a bounce sound. A blend target and a
 * matching alpha drive the BlendTargetAnimator, which is updated only while the mushroom is inside
 * the camera's active region.
 */
using System;
using UnityEngine;

public class SpringyMushroom : InterObject {
    [SerializeField]
    private new Animation animator;

    [SerializeField]
    protected BlendTargetAnimator blender;

    [SerializeField]
    private float alpha0;

    [SerializeField]
    private float alpha1;

    [SerializeField]
    private float alpha2;

    private int currentTarget;

    private PlayerCharacterControl inContact;

    [SerializeField]
    private AudioSource aSrc;

    [SerializeField]
    public Vector3 springForce = new Vector3(0, 25, 12);

    public SpringyMushroom() {
    }

    protected override void Awake() {
        base.Awake();
        animator[animator.clip.name].speed = 2.0f;
    }

    public virtual void SetBlendTarget(float val) {
        // The float is truncated, so 1.7 selects target 1.
        currentTarget = (int) val;
        blender.SetTarget(currentTarget);
    }

    protected virtual void LateUpdate() {
        if (CameraActiveRegion.IsActive(cachedTransform.position)) {
            SetAlpha();
        }
    }

    protected void OnDrawGizmosSelected() {
        Gizmos.color = Color.white;
        // Previews the launch using the same velocity that DoThrow uses.
        MoreGizmos.DrawBallisticArc(transform.TransformPoint(boxCollider.center), Vector3.Scale(cachedTransform.up, springForce), Vector3.up * -28f, 2.0f, 0.1f);
    }

    protected virtual void DoThrow() {
        if (inContact != null) {
            // Vector3.Scale multiplies per axis. With up at (0,1,0) and springForce at (0,25,12),
            // the velocity is (0,25,0), so the z part only matters when the mushroom is tilted.
            Vector3 vel = Vector3.Scale(cachedTransform.up, springForce);
            inContact.EndScriptedSequence();
            inContact.Throw(vel, false);
            inContact = null;
            PlayAudio();
        }
    }

    protected override void Enter(InterObject other) {
        InterPlayer player = other as InterPlayer;
        if (inContact == null && player != null) {
            inContact = player.CurrentControl;
            inContact.BeginScriptedSequence(false);
            inContact.HaltTo(cachedTransform.TransformPoint(boxCollider.center));
            SetBlendTarget(1.0f);
            animator.Rewind();
            animator.Play();
        }
    }

    private void SetAlpha() {
        // Any target other than 0, 1 or 2 leaves the blender's alpha unchanged.
        switch (currentTarget) {
            case 0:
                blender.SetAlpha(alpha0);
                break;
            case 1:
                blender.SetAlpha(alpha1);
                break;
            case 2:
                blender.SetAlpha(alpha2);
                break;
        }
    }

    protected void PlayAudio() {
        if (aSrc != null && !aSrc.isPlaying) {
            // The pitch varies randomly between 0.9 and 1.1.
            aSrc.pitch = 0.9f + UnityEngine.Random.value * 0.2f;
            aSrc.Play();
        }
    }
}
