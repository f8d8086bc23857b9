using UnityEngine;

/// <summary>
/// A bank of sounds played by index on this object's audio source, e.g. from a clip's events.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundEffects : MonoBehaviour {
	public AudioClip[] sounds;
	
	public void PlaySound(int index) {
		audio.clip = sounds[index];
		audio.Play();
	}
}
