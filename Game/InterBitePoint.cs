/*
 * Marks a bite spot: it reports the bite state for the player and accepts every Act request.
 */
using UnityEngine;

public class InterBitePoint : InterObject
{
    public Transform bitePointLocator;

    public override CState GetPlayerState()
    {
        return CState.EBite;
    }
    
    public override bool Act(InterObject inter)
    {
        return true;
    }        
}
