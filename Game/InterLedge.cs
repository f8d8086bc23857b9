/*
 * A ledge players can grab. Act always accepts. CollectDependencies fills in the climb point and
 * looks for a seesaw on the parent object.
 */
using UnityEngine;

public class InterLedge : InterObject
{
	public Transform grabPointLocator;//for zappy
	
	public Transform climbPointLocator;//for glidey
	
	public bool rightLedge; //grab orientation
	
	public SeeSawLogBehaviour linkedSeeSaw;

    private bool didSeeSawSearch;

	public override bool Act (InterObject inter)
	{
		return true;
	}

    public override CState GetPlayerState()
    {
        return CState.ELedge;
    }

    protected override void Exit(InterObject inter)
    {
        base.Exit(inter);
    }

    protected override void CollectDependencies()
    {
        base.CollectDependencies();
        if (climbPointLocator == null)
        {
            // A ledge with only a grab point uses it for climbing as well.
            climbPointLocator = grabPointLocator;
        }
        // The parent is searched once. The flag is only set when a parent exists, so a ledge
        // without a parent keeps retrying on later calls.
        if (linkedSeeSaw == null && !didSeeSawSearch && cachedTransform.parent != null)
        {
            linkedSeeSaw = cachedTransform.parent.GetComponent<SeeSawLogBehaviour>();
            didSeeSawSearch = true;
        }
    }
}
