using UnityEngine;

/// <summary>
/// Patrol NPC whose cower and hit states are shared bug-specific strategy singletons.
/// </summary>
public class BugCloudController : PatrolNPCControl {
    public override INPCLogicStrategy cowerStrategy {
        get {
            return BugCowerStrategy.Instance;
        }
    }
	
	public override INPCLogicStrategy hitStrategy {
		get {
			return BugHitStrategy.Instance;
		}
	}
}
