/*
 * A base class for hazards that apply an effect and damage to players on entry and on every stay
 * callback. StartEffect runs only on entry, while DoEffect and damage also repeat while the player
 * stays inside.
 */
using UnityEngine;

public abstract class InterEffect : InterObjectStay
{
    public bool oneHitKill;

    public NuevoNPCControl controller;

    public int damage = 200;

    protected override void Enter(InterObject inter)
    {
        InterPlayer player = inter as InterPlayer;

        if (ShouldEffect(player))
        {
            StartEffect(player);
            DoEffect(player);
            // Damage is only gated by this value: ApplyDamage receives oneHitKill, not the amount.
            // Setting damage to -1 or lower disables damage.
            if (damage > -1)
            {
                player.ApplyDamage(oneHitKill);
            }
        }
    }

    protected override void Stay(InterObject inter)
    {
        InterPlayer player = inter as InterPlayer;
        if (ShouldEffect(player))
        {
            // Repeated hits each frame are limited by the player's own damage refractory period,
            // not here.
            DoEffect(player);
            if (damage > -1)
            {
                player.ApplyDamage(oneHitKill);
            }
        }
    }
    public virtual void StartEffect(InterPlayer player){}

    public virtual bool Active
    {
        get
        {
            return gameObject.active;
        }
        set
        {
            gameObject.active = value;
        }
    }

    /// <summary>
    /// An effect applies only to a player whose control accepts damage. If an NPC controller is
    /// set, that NPC's type must also attack the player's current creavure.
    /// </summary>
    protected virtual bool ShouldEffect(InterPlayer player)
    {
        return player != null && player.CurrentControl.ShouldTakeDamage && (controller == null || controller.npcType.AttacksEffect(player.CurrentCreavure));
    }
    public abstract void DoEffect(InterPlayer player);
}
