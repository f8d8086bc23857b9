/*
 * Patrol NPC that returns bat-specific shared singletons for its cower and hit strategies, and
 * exposes its hit box, particle emitters, emission counts and effect duration as public fields.
 */
using UnityEngine;

public class BatNPCController : PatrolNPCControl {
    [SerializeField]
    public InterHitBox hitBox;
    public ParticleEmitter constantSmoke;
    public ParticleEmitter poof;
    public int poofEmission;
    public ParticleEmitter reform;
    public int reformEmission;
    public float particleEffectTime = 0.5f;

    public override INPCLogicStrategy cowerStrategy {
        get {
            return BatCowerStrategy.Instance;
        }
    }
	
	public override INPCLogicStrategy hitStrategy {
		get {
			return BatHitStrategy.Instance;
		}
	}
}
