using UnityEngine;



public class InterVine : InterObject
{
	public float vineVelocity;

    // The vine manager which controls this vine's behaviour
    [SerializeField] private VineManager _manager;

    // The vine segment index of this vine
    private int _segmentID;

    //defines the amount of rotation that occurrs when the player reaches the end when a vine is falling.
    public float setRotation;

    /// <summary>
    /// A grab fails when the manager is missing, disabled or refuses the segment.
    /// </summary>
    public override bool Act(InterObject inter)
    {
        if (manager == null)
        {
            // This should never happen
            MuseLog.LogWarning("InterVine has null VineManager? Rejecting grab.");
            return false;
        }

        return manager.enabled && manager.GrabVine(segmentID);
    }

    public override CState GetPlayerState()
    {
        // A vine whose manager is disabled adds no state.
        return manager.enabled ? CState.EVine : CState.Null;
    }
	
	#region  Accessors
    public VineManager manager {
        get { return _manager; }
        protected set {
            _manager = value;
        }
    }

    public int segmentID {
        get { return _segmentID; }
        set {
            _segmentID = value;
        }
    }
    #endregion
}
