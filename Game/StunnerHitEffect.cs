using UnityEngine;

/// <summary>
/// Emits a particle burst from a configured emitter when a stunner hits.
/// </summary>
public class StunnerHitEffect : MonoBehaviour
{
	public ParticleEmitter emitter;
	
	private Transform emitterT;
	
	protected void Awake()
	{
		if( emitter )
		{
			emitterT = emitter.transform;
		}
	}
	
	public void RunEffect(Vector3 hitPosition, InterPlayer struck)
	{
		// Emits using the emitter's own placement and settings.
		emitter.Emit();
	}
}
