// Stand-in for the game engine's AnimationClip, AnimationEvent, WrapMode and AnimationBlendMode (UnityEngine): a clip is a length, a wrap mode and events, with no curves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public class AnimationClip : Object
	{
		float seconds;
		List<AnimationEvent> clipEvents = new List<AnimationEvent>();

		public AnimationClip() { name = ""; }

		/// A clip of that name lasting that many seconds (the engine loads clips from assets; the host and tests make them here).
		public AnimationClip(string name, float length)
		{
			this.name = name;
			seconds = length;
		}

		public float length { get { return seconds; } }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
			clipEvents.Add(evt);
			clipEvents.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public AnimationEvent[] events
		{
			get { return clipEvents.ToArray(); }
			set { clipEvents = new List<AnimationEvent>(value); clipEvents.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
	}
}
