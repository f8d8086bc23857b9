/*
 * Breaks a set of rock pieces when an attack from a player who is currently Rolly enters, or on
 * any entry when isDebug is set. Break plays one random clip only on the first call. On every call
 * it breaks each non-null rock and deactivates every child of myCollider, so later calls repeat
 * that work.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterBreakableRocks : InterObject
{
    [SerializeField]
    private List<BreakableRockBehaviour> rocks = null;
    [SerializeField]
    private GameObject myCollider = null;
    public bool isDebug = false;

    [SerializeField]
    private AudioSource aSrc = null;
    [SerializeField]
    private AudioClip[] clips = null;

    protected bool unbroken = true;

    public override bool Act(InterObject inter)
    {
        return true;
    }

    protected override void Enter(InterObject inter)
    {
        base.Enter(inter);

        InterAttack attack = inter as InterAttack;

        if (isDebug || (attack != null && attack.player != null && attack.player.CurrentCreavure == Creavure.Rolly))
        {
            Break();
        }
    }

    protected void PlayAudio()
    {
        if(aSrc != null && clips != null && clips.Length > 0)
        {
            // The integer Random.Range excludes its upper bound, so with 3 clips the index is 0, 1
            // or 2.
            aSrc.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
            aSrc.Play();
        }
    }

    public void Break()
    {
        if (unbroken)
        {
            unbroken = false;
            PlayAudio();
        }

        for (int i = 0; i < rocks.Count; i++)
        {
            if (rocks[i] != null)
            {
                rocks[i].Break();
            }
        }

        // Only direct children of myCollider are switched off; myCollider itself stays active.
        for (int i = 0; i < myCollider.transform.childCount; i++)
        {
            myCollider.transform.GetChild(i).gameObject.active = false;
        }
    }
}
