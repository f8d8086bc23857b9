// Stand-in for the game engine's AudioClip and AudioSource (UnityEngine): nothing is heard; a source plays for its clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float seconds;

		/// A clip of that name lasting that many seconds (the engine loads clips from assets; the host and tests make them here).
		public AudioClip(string name, float length)
		{
			this.name = name;
			seconds = length;
		}

		public float length { get { return seconds; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float played;

		/// From Play until the clip's length has passed (scaled by pitch); a looping source keeps playing. A disabled source is silent.
		public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }

		public void Play()
		{
			if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = clip != null;
			played = 0f;
		}

		public void Stop()
		{
			playing = false;
			played = 0f;
		}

		internal override void EngineAwake()
		{
			if (playOnAwake && clip != null && enabled) Play();
		}

		internal override void EngineUpdate()
		{
			if (!playing) return;
			played += Time.deltaTime * pitch;
			if (clip != null && played < clip.length) return;
			if (loop && clip != null && clip.length > 0f) played %= clip.length;
			else Stop();
		}
	}
}
