/*
 * Limits NPC chasing to a volume: when a player leaves, each listed patrol control is told to stop
 * chasing that player. CollectNPCs rebuilds these lists across the scene. It clears every volume's
 * list, then gives each PatrolNPCControl to the enabled, active volume whose collider bounds lie
 * nearest to it, and also stores that volume on the control.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterChaseVolume : InterObject
{
    [SerializeField]
    protected List<PatrolNPCControl> patrolControls = null;

    protected override void Exit(InterObject inter)
    {
        InterPlayer player = inter as InterPlayer;
        if (player != null)
        {
            for (int i = 0, count = patrolControls.Count; i < count; ++i)
            {
                PatrolNPCControl control = patrolControls[i];
                if(control != null)
                {
                    control.StopChasing(player);
                }
            }
        }
    }

    public static void CollectNPCs()
    {
        Object[] controls = FindObjectsOfType(typeof(PatrolNPCControl));
        Object[] volumes = FindObjectsOfType(typeof(InterChaseVolume));

        foreach(InterChaseVolume volume in volumes)
        {
            // The lists are cleared before reassignment so repeated calls do not add a control
            // twice.
            volume.patrolControls.Clear();
        }

        foreach(PatrolNPCControl control in controls)
        {
            InterChaseVolume closestVolume = null;
            float closestDistance = float.MaxValue;

            foreach(InterChaseVolume volume in volumes)
            {
                if(volume.enabled && volume.gameObject.active)
                {
                    // ClosestPointOnBounds returns the control's own position when it lies inside
                    // the bounds, giving distance 0. Because the comparison is strict, the first
                    // volume found wins a tie.
                    Vector3 closestPosition = volume.cachedCollider.ClosestPointOnBounds(control.position);
                    float distance = Vector3.Distance(closestPosition, control.position);
                    if(distance < closestDistance)
                    {
                        closestVolume = volume;
                        closestDistance = distance;
                    }
                }
            }

            if(closestVolume != null)
            {
                closestVolume.patrolControls.Add(control);
                control.chaseLimitVolume = closestVolume;
            }
        }
    }
}
