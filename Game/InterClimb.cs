/*
 * A climbable trigger that moves its collider object to layer 9 while something is inside and puts
 * the object back on its saved layer on exit.
 */
using UnityEngine;

public class InterClimb : InterObjectStay
{
    public GameObject colliderObject;
    public bool spikeable;
    public bool isWall;
    public float offset;

    private bool isSpiked;
    private int oldLayer;
    private bool oldLayerSaved;

	public bool Spiked {
		get { return isSpiked; }
		set { isSpiked = value; }
	}

	/// <summary>
	/// The climb is accepted only when a collider object is assigned; otherwise it logs and
	/// refuses.
	/// </summary>
	public override bool Act( InterObject inter )
	{
		if(colliderObject == null)
		{
			MuseLog.Log("No collider object");
			return false;
		}
		return true;
	}

    public override CState GetPlayerState()
    {
        return CState.EClimb;
    }

    protected override void Enter(InterObject inter)
    {
        if (colliderObject != null)
        {
            // The previous layer is stored so Exit can restore it; a second Enter before an Exit
            // keeps the layer that was stored first.
            if (!oldLayerSaved)
            {
                oldLayer = colliderObject.layer;
                oldLayerSaved = true;
            }
            colliderObject.layer = 9;
        }
        base.Enter(inter);
    }

    protected override void Stay( InterObject inter )
    {
        base.Stay(inter);
    }

    protected override void Exit( InterObject inter )
    {
        if(colliderObject != null)
        {
            // Clearing the flag lets the next Enter save the current layer again.
            colliderObject.layer = oldLayer;
            oldLayerSaved = false;
        }
        base.Exit( inter );
    }
}
