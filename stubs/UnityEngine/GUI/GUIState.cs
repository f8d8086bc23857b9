// Stand-in for the game engine's immediate-mode GUI pass (UnityEngine): records what each OnGUI pass draws and answers the
// GUI calls with the player's clicks, typing and keys queued by the Host or a test. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUIState
	{
		public sealed class Drawn
		{
			internal Drawn(string kind, string text, string style, Rect rect, int field, bool enabled)
			{
				this.kind = kind; this.text = text; this.style = style; this.rect = rect; this.field = field; this.enabled = enabled;
			}

			public string kind { get; }     // "Label", "Button", "Box", "TextField", "PasswordField", "TextArea", "Area", "Window"
			public string text { get; }     // the label's or button's text, a field's value (masked for a password field)
			public string style { get; }    // the style's name, "" when none was given
			public Rect rect { get; }       // screen rect as drawn (GUILayout items: the area's corner, sized by Width/MinHeight)
			public int field { get; }       // the text field's index in drawing order, -1 for other items
			public bool enabled { get; }    // GUI.enabled when it was drawn

			public override string ToString()
			{
				string shown = text == "" && style != "" && field < 0 ? "<" + style + ">" : text;
				return "[" + kind + "] " + shown + (field >= 0 ? " #" + field : "") + (enabled ? "" : " (disabled)");
			}
		}

		static readonly List<string> clicks = new List<string>();
		static readonly Dictionary<int, string> typing = new Dictionary<int, string>();
		static readonly Queue<Event> keys = new Queue<Event>();
		static List<string> passClicks = new List<string>();
		static Dictionary<int, string> passTyping = new Dictionary<int, string>();
		static List<Drawn> drawing = new List<Drawn>(), last = new List<Drawn>();
		static int fields;

		/// What the last OnGUI pass drew, in drawing order.
		public static IReadOnlyList<Drawn> LastFrame { get { return last; } }

		/// The next pass's first enabled button whose text is buttonText (or, for a button without text, whose style is
		/// named buttonText) returns true, once.
		public static void Click(string buttonText) { clicks.Add(buttonText); }

		/// The next pass's text field number fieldIndex (0-based, counting TextField, PasswordField and TextArea in drawing
		/// order) returns text instead of its value, once.
		public static void Type(int fieldIndex, string text) { typing[fieldIndex] = text; }

		/// The next pass without a key event of its own handles a KeyDown of this key and character.
		public static void Key(KeyCode key, char character) { keys.Enqueue(new Event(EventType.KeyDown, key, character)); }

		public static void Reset()
		{
			clicks.Clear(); typing.Clear(); keys.Clear();
			last = new List<Drawn>();
		}

		/// The frame's OnGUI phase: one pass handling the queued key event if any, else a repaint.
		internal static void Frame(Action callOnGUI)
		{
			Event.current = keys.Count > 0 ? keys.Dequeue() : new Event(EventType.Repaint, KeyCode.None, '\0');
			passClicks = new List<string>(clicks);
			passTyping = new Dictionary<int, string>(typing);
			clicks.Clear();
			typing.Clear();
			drawing = new List<Drawn>();
			fields = 0;
			GUI.BeginPass();
			try { callOnGUI(); }
			finally
			{
				last = drawing;
				foreach (string c in passClicks) Debug.LogWarning("GUIState.Click: no enabled button \"" + c + "\" was drawn; the click is dropped.");
				foreach (KeyValuePair<int, string> t in passTyping) Debug.LogWarning("GUIState.Type: no enabled text field #" + t.Key + " was drawn; the text is dropped.");
				passClicks.Clear();
				passTyping.Clear();
				Event.current = null;
			}
		}

		internal static void Record(string kind, string text, GUIStyle style, Rect rect, int field = -1)
		{
			drawing.Add(new Drawn(kind, text ?? "", style != null ? style.name : "", rect, field, GUI.enabled));
		}

		internal static bool Button(Rect rect, string text, GUIStyle style)
		{
			text = text ?? "";
			string styleName = style != null ? style.name : "";
			Record("Button", text, style, rect);
			if (!GUI.enabled) return false;
			int i = passClicks.FindIndex(c => c == text || (text == "" && styleName != "" && c == styleName));
			if (i < 0) return false;
			passClicks.RemoveAt(i);
			return true;
		}

		internal static string Field(string kind, Rect rect, string value, int maxLength, char mask, GUIStyle style)
		{
			int index = fields++;
			if (GUI.enabled && passTyping.TryGetValue(index, out string typed))
			{
				passTyping.Remove(index);
				value = maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			}
			Record(kind, mask != '\0' ? new string(mask, value.Length) : value, style, rect, index);
			return value;
		}
	}
}
