/*
 * An effect that does nothing until TurnOn is called, and that ignores exits.
 */
using UnityEngine;

public class InterExplosionEffect : Stunner
{
	[SerializeField]
	public bool effectActivated;
	
    protected override void Enter(InterObject inter)
    {
        if (effectActivated)
        {
            base.Enter(inter);
        }
    }
	
    protected override void Stay(InterObject inter)
    {
        if (effectActivated)
        {
            base.Stay(inter);
        }
    }

    /// <summary>
    /// Left empty so the base exit handling never runs.
    /// </summary>
    protected override void Exit(InterObject inter)
    {
    }

    /// <summary>
    /// When an object is passed, the effect is applied to it at once, without waiting for a new
    /// trigger entry.
    /// </summary>
    public void TurnOn(InterObject inter)
    {
        effectActivated = true;
        if (inter != null)
        {
            Enter(inter);
        }
    }

    public void TurnOff()
    {
        effectActivated = false;
    }
}
