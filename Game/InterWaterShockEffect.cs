/*
 * Applies the effect from a point one unit ahead of the player's control.
 */
using UnityEngine;

public class InterWaterShockEffect : InterExplosionEffect
{
    public override void DoEffect(InterPlayer player)
    {
        DoEffectFrom(player, player.cachedTransform.position + player.CurrentControl.cachedTransform.forward);
    }
}
