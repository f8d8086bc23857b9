using System;
using UnityEngine;

/// <summary>
/// Plays a character's sounds: one clip per SoundType (indexed by its value) and a footstep clip
/// per foot. Each sound has its own source, so sounds overlap; a sound still playing is left
/// alone unless the caller asks to restart it.
/// </summary>
public class CharacterSoundManager : MonoBehaviour
{
	public AudioClip[] sounds;
	public AudioClip[] footsteps;

	[NonSerialized] private AudioSource[] sources;
	[NonSerialized] private AudioSource footstepSource;

	public void Play(SoundType type)
	{
		Play(type, false);
	}

	public void Play(SoundType type, bool restart)
	{
		int i = (int)type;
		if (sounds == null || i >= sounds.Length || sounds[i] == null)
		{
			return;
		}
		if (sources == null)
		{
			sources = new AudioSource[sounds.Length];
		}
		if (sources[i] == null)
		{
			sources[i] = NewSource();
		}
		if (restart || !sources[i].isPlaying)
		{
			PlayOn(sources[i], sounds[i]);
		}
	}

	public void PlayFootstep(Handedness foot)
	{
		int i = (int)foot;
		if (footsteps == null || i >= footsteps.Length || footsteps[i] == null)
		{
			return;
		}
		if (footstepSource == null)
		{
			footstepSource = NewSource();
		}
		PlayOn(footstepSource, footsteps[i]);
	}

	private AudioSource NewSource()
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}

	private static void PlayOn(AudioSource source, AudioClip clip)
	{
		source.clip = clip;
		source.volume = PrefsDB.SfxVolume;
		source.Play();
	}
}
