// Stand-in for the game engine's legacy Animation and AnimationState (UnityEngine): states keep time, speed, weight and layer,
// advance each frame, stop or wrap at the clip's end, fade for CrossFade/Blend, and send the clip's events as messages.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AnimationState
	{
		internal float fadeTarget, fadeStep;
		internal bool fading, stopWhenFaded;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Stop()
		{
			enabled = false;
			fading = false;
			weight = 0f;
			time = 0f;
		}

		internal void FadeTo(float target, float seconds, bool stopAtZero)
		{
			if (seconds <= 0f) { weight = target; fading = false; if (stopAtZero && target == 0f) Stop(); return; }
			fadeTarget = target;
			fadeStep = Mathf.Abs(target - weight) / seconds;
			fading = true;
			stopWhenFaded = stopAtZero;
		}
	}

	public class Animation : Behaviour
	{
		/// The default clip.
		public AnimationClip clip;
		/// The clips of this animation's states (the engine's animations list).
		AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[System.NonSerialized] List<AnimationState> states;

		/// The states, made from the clips on first use; the default clip always has one.
		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					foreach (AnimationClip c in clips)
						if (c != null && Find(c.name) == null) states.Add(new AnimationState(c, c.name));
				}
				if (clip != null && Find(clip.name) == null) states.Add(new AnimationState(clip, clip.name));
				return states;
			}
		}

		AnimationState Find(string name) { return states.Find(s => s.name == name); }

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> all = States;
			all.RemoveAll(s => s.name == newName);
			all.Add(new AnimationState(clip, newName));
			if (System.Array.IndexOf(clips, clip) < 0)
			{
				System.Array.Resize(ref clips, clips.Length + 1);
				clips[clips.Length - 1] = clip;
			}
		}

		public bool isPlaying { get { return States.Exists(s => s.enabled); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		/// Plays the state at full weight from its current time, stopping the others on its layer.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in States)
				if (s != state && s.layer == state.layer && s.enabled) s.Stop();
			state.enabled = true;
			state.fading = false;
			state.weight = 1f;
			return true;
		}

		/// Fades the state in to full weight over fadeLength seconds and fades the others on its layer out, stopping them.
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			foreach (AnimationState s in States)
				if (s != state && s.layer == state.layer && s.enabled) s.FadeTo(0f, fadeLength, true);
			state.enabled = true;
			state.FadeTo(1f, fadeLength, false);
		}

		/// Fades the state's weight to targetWeight over fadeLength seconds; the other states are left alone.
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			state.enabled = true;
			state.FadeTo(targetWeight, fadeLength, false);
		}

		public void Stop()
		{
			foreach (AnimationState s in States) s.Stop();
		}

		public void Rewind()
		{
			foreach (AnimationState s in States) s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.time = 0f;
		}

		internal override void EngineAwake()
		{
			if (playAutomatically && clip != null) Play();
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in States.ToArray())
			{
				if (s.fading)
				{
					float left = s.fadeTarget - s.weight, step = s.fadeStep * dt;
					s.weight = Mathf.Abs(left) <= step ? s.fadeTarget : s.weight + Mathf.Sign(left) * step;
					if (s.weight == s.fadeTarget)
					{
						s.fading = false;
						if (s.stopWhenFaded && s.weight == 0f) s.Stop();
					}
				}
				if (s.enabled && s.speed != 0f) Advance(s, dt * s.speed);
			}
		}

		void Advance(AnimationState s, float delta)
		{
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
			float from = s.time, to = from + delta, length = s.length;
			bool clamped = mode == WrapMode.Once || mode == WrapMode.ClampForever;
			bool ends = mode == WrapMode.Once && (delta > 0f ? to >= length : to <= 0f);
			if (ends) to = delta > 0f ? length : 0f;
			s.time = to;
			foreach (AnimationEvent ev in s.clip.events)
				if (Crosses(ev.time, from, to, length, mode, clamped)) SendEvent(ev);
			// A clip played once stops at its end and goes back to its start (playing backwards it stays at the start).
			if (ends && s.time == to) s.Stop();
		}

		/// Whether the event time is passed moving from one (unwrapped) state time to the other: once per loop or ping-pong pass,
		/// and the clip's far end counts when the time reaches it.
		static bool Crosses(float t, float from, float to, float length, WrapMode mode, bool clamped)
		{
			bool forward = to > from;
			float lo = forward ? from : to, hi = forward ? to : from;
			if (clamped || length <= 0f) return In(t, lo, hi, forward) || (t == to && (to == length || to == 0f) && t != from);
			float period = mode == WrapMode.PingPong ? 2f * length : length;
			for (float k = (float) System.Math.Floor(lo / period) * period; k <= hi; k += period)
			{
				if (In(k + t, lo, hi, forward)) return true;
				if (mode == WrapMode.PingPong && t < length && In(k + period - t, lo, hi, forward)) return true;
			}
			return false;
		}

		static bool In(float t, float lo, float hi, bool forward) { return forward ? t >= lo && t < hi : t > lo && t <= hi; }

		/// Sends the event to the object's scripts: an AnimationEvent parameter gets the event, others the matching parameter.
		void SendEvent(AnimationEvent ev)
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour mb)) continue;
				MethodInfo m = Engine.FindMessage(c.GetType(), ev.functionName, ev);
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					System.Type p = ps[0].ParameterType;
					if (p == typeof(AnimationEvent)) arg = ev;
					else if (p == typeof(float)) arg = ev.floatParameter;
					else if (p == typeof(int)) arg = ev.intParameter;
					else if (p.IsEnum) arg = System.Enum.ToObject(p, ev.intParameter);
					else if (typeof(Object).IsAssignableFrom(p)) arg = ev.objectReferenceParameter;
					else arg = ev.stringParameter;
				}
				Engine.Invoke(mb, m, arg);
			}
		}
	}
}
