// Stand-in for the game engine's Input (UnityEngine): keys, mouse, axes and touches as set by the Host or a test; the
// pressed/released sets are worked out once a frame from the previous and the current state.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(Mouse(button)); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(Mouse(button)); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(Mouse(button)); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName ?? "", out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		// The Host's and the tests' side: the state the next frames read.
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool pressed) { SetKey(Mouse(button), pressed); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetTouches(params Touch[] current) { touches = current ?? new Touch[0]; }

		public static void Reset()
		{
			held.Clear(); wasHeld.Clear(); down.Clear(); up.Clear(); axes.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		static KeyCode Mouse(int button) { return (KeyCode) ((int) KeyCode.Mouse0 + button); }

		/// First thing each frame: what went down and up since the last frame.
		internal static void NextFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in held) if (!wasHeld.Contains(k)) down.Add(k);
			foreach (KeyCode k in wasHeld) if (!held.Contains(k)) up.Add(k);
			wasHeld.Clear();
			wasHeld.UnionWith(held);
		}
	}
}
