/*
 * Patrol NPC that always reports itself operational and ignores assignments to IsOperational.
 */
using UnityEngine;

[MuseCopyable]
public class DragonflyController : PatrolNPCControl {
	public override bool IsOperational {
		get {
			return true;
		}
		set {
		}
	}
}
