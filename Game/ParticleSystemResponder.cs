using UnityEngine;

/// <summary>
/// Turns the particle emitters on this object and its children on for an effect and off again.
/// </summary>
public class ParticleSystemResponder : MuseBehaviour
{
	public void StartEffect()
	{
		SetEmit(true);
	}

	public void EndEffect()
	{
		SetEmit(false);
	}

	private void SetEmit(bool on)
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>())
		{
			emitter.emit = on;
		}
	}
}
