/*
 * Ties an attack volume to its optional AttackEffect: enabling starts the effects, each object
 * entering or leaving is added to or removed from the effect's targets, and disabling stops the
 * effects after the base teardown.
 */
using UnityEngine;

public class InterAttack : InterObject
{
    public InterPlayer player;
    public AttackEffect effect;

    protected void OnEnable()
    {
        if (effect)
        {
            effect.StartEffects();
        }
    }

    protected override void Enter(InterObject inter)
    {
        base.Enter(inter);

        if (effect)
        {
            effect.AddTarget(inter);
        }
    }

    protected override void Exit(InterObject inter)
    {
        base.Exit(inter);

        if (effect)
        {
            effect.RemoveTarget(inter);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (effect)
        {
            effect.StopEffects();
        }
    }
}
