/*
 * Sets off an explosion made of a damage region, particles and an attack effect when Zappy reaches
 * the shroom. A hit comes either from an InterAttack whose player is Zappy (respondOnAttack) or
 * from direct contact by a player who is currently Zappy (respondOnContact). Entering starts the
 * effects and restarts the timer. A matching exit only allows stopping, and Update shuts the
 * effects down once stopping is allowed and more than effectTime seconds have passed since the
 * latest start.
 */
using UnityEngine;

public class InterBoomShroom : InterObject
{
    [SerializeField]
    public bool respondOnAttack = false;//Zappy
    public bool respondOnContact = false;//Stamp
    [SerializeField]
    public InterExplosionEffect explosionEffectRegion = null;
    [SerializeField]
    public ParticleSystemResponder explosionParticleSystem = null;
    [SerializeField]
    public AttackEffect attackEffect = null;
    
    /// <summary>
    /// canStop is set by a matching Exit, and running by a matching Enter. Update needs both, plus
    /// the elapsed time, before it ends the effects.
    /// </summary>
    private bool canStop = false;
    private bool running = false;
    private float effectTimer = 0.0f;
    public float effectTime = 1.0f;

    protected override void Enter(InterObject inter)
    {
        if (respondOnAttack)//zappy
        {
            InterAttack temp = inter as InterAttack;
            if (temp != null)
            {
                if (temp.player.CurrentCreavure == Creavure.Zappy)
                {
                    if (explosionEffectRegion != null)
                    {
                        explosionEffectRegion.TurnOn(inter);
                    }

                    if (explosionParticleSystem != null)
                    {
                        explosionParticleSystem.StartEffect();
                    }

                    if (attackEffect != null)
                    {
                        attackEffect.StartEffects();
                    }

                    // A new hit clears canStop and zeroes the timer, so a repeated hit keeps the
                    // explosion alive and measures effectTime from the latest hit.
                    canStop = false;
                    effectTimer = 0.0f;
                    running = true;
                }
            }
        }
        // Both flags can be on at once. The contact branch also reacts only while the touching
        // player's current creavure is Zappy.
        if (respondOnContact)//stamp
        {
            InterPlayer temp = inter as InterPlayer;
            if (temp != null)
            {
                if (temp.CurrentCreavure == Creavure.Zappy)
                {
                    if (explosionEffectRegion != null)
                    {
                        explosionEffectRegion.TurnOn(inter);
                    }

                    if (explosionParticleSystem != null)
                    {
                        explosionParticleSystem.StartEffect();
                    }

                    if (attackEffect != null)
                    {
                        attackEffect.StartEffects();
                    }

                    canStop = false;
                    effectTimer = 0.0f;
                    running = true;
                }
            }
        }
    }

    protected override void Exit(InterObject inter)
    {
        if (respondOnAttack)
        {
            InterAttack temp = inter as InterAttack;
            if(temp != null)
            {
                if (temp.player.CurrentCreavure == Creavure.Zappy)
                {
                    canStop = true;
                }
            }
        }
        if (respondOnContact)
        {
            InterPlayer temp = inter as InterPlayer;
            if (temp != null)
            {
                if (temp.CurrentCreavure == Creavure.Zappy)
                {
                    canStop = true;
                }
            }
        }
    }

    protected void Update()
    {
        // The timer counts from the start whether or not the source has left. With effectTime 1.0,
        // an exit at 0.3 s stops the effects on the first frame after 1.0 s, while an exit at 2 s
        // stops them on the next frame.
        if (running && canStop && effectTimer > effectTime)
        {
            if (explosionEffectRegion != null)
            {
                explosionEffectRegion.TurnOff();
            }

            if (explosionParticleSystem != null)
            {
                explosionParticleSystem.EndEffect();
            }

            if (attackEffect != null)
            {
                attackEffect.StopEffects();
            }

            running = false;
        }
        else if (running)
        {
            effectTimer += Time.deltaTime;
        }
    }
}
