using UnityEngine;

/// <summary>
/// The scene's music: Play(i) loops track i at the music volume of the options, Stop silences it.
/// Both do nothing when the scene has no music manager.
/// </summary>
public class MusicManager : MonoBehaviour
{
	public AudioClip[] tracks;

	private static MusicManager instance;
	private AudioSource source;

	public static void Play(int track)
	{
		if (instance == null || instance.tracks == null || track < 0 || track >= instance.tracks.Length)
		{
			return;
		}
		AudioSource s = instance.source;
		if (s.isPlaying && s.clip == instance.tracks[track])
		{
			return;
		}
		s.clip = instance.tracks[track];
		s.loop = true;
		s.volume = PrefsDB.MusicVolume;
		s.Play();
	}

	public static void Stop()
	{
		if (instance != null)
		{
			instance.source.Stop();
		}
	}

	protected void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.playOnAwake = false;
	}
}
