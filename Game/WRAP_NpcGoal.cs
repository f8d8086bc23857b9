/// <summary>
/// NpcGoal subclass whose constructor forwards the motion, the allowed movement mode and the
/// relative flag to the base.
/// </summary>
public class WRAP_NpcGoal : NpcGoal {
    public WRAP_NpcGoal( UnityEngine.Vector3 motion, MovementMode allowed, bool relative )
        : base( motion, allowed, relative ) { }
}
