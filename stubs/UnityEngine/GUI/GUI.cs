// Stand-in for the game engine's GUI and GUILayout (UnityEngine): immediate-mode controls recorded by GUIState; groups and
// areas offset the rects, GUI.enabled gates the controls.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;

		public delegate void WindowFunction(int id);

		public static bool enabled { get; set; } = true;
		public static GUISkin skin { get; set; }
		public static int depth { get; set; }

		internal static void BeginPass()
		{
			enabled = true;
			skin = null;
			groups.Clear();
			offset = Vector2.zero;
		}

		internal static Rect Place(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }

		internal static void PushGroup(Rect r)
		{
			groups.Push(offset);
			offset = new Vector2(offset.x + r.x, offset.y + r.y);
		}

		internal static void PopGroup(string what)
		{
			if (groups.Count == 0) Debug.LogError(what + ": there is no group to end.");
			else offset = groups.Pop();
		}

		public static void BeginGroup(Rect position) { PushGroup(position); }
		public static void EndGroup() { PopGroup("GUI.EndGroup"); }

		public static bool Button(Rect position, string text) { return GUIState.Button(Place(position), text, null); }
		public static void Box(Rect position, string text) { GUIState.Record("Box", text, null, Place(position)); }
		public static void Label(Rect position, Texture image) { GUIState.Record("Label", image != null ? image.name : "", null, Place(position)); }
		public static string TextArea(Rect position, string text) { return GUIState.Field("TextArea", Place(position), text, -1, '\0', null); }

		/// The window's contents are drawn at once, inside its rect.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			GUIState.Record("Window", text, null, Place(clientRect));
			PushGroup(clientRect);
			func(id);
			PopGroup("GUI.Window");
			// Always gives back the rect it was passed, unlike Unity, which gives back the
			// window's rect after any dragging by the player.
			return clientRect;
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }

		public static void BeginArea(Rect screenRect) { GUI.PushGroup(GUI.Place(screenRect)); }

		public static void BeginArea(Rect screenRect, string text, GUIStyle style)
		{
			GUIState.Record("Area", text, style, GUI.Place(screenRect));
			BeginArea(screenRect);
		}

		public static void EndArea() { GUI.PopGroup("GUILayout.EndArea"); }

		/// <summary>
		/// These groups and the two spacing calls do nothing here, unlike Unity, which uses them to
		/// place and size the layout items that follow.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUIState.Record("Label", text, style, Item(options));
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUIState.Button(Item(options), text, style);
		}

		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUIState.Field("TextField", Item(options), text, maxLength, '\0', style);
		}

		public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUIState.Field("PasswordField", Item(options), password, maxLength, maskChar, style);
		}

		// No layout is computed: an item sits at its area's corner, sized by its Width and MinHeight options.
		static Rect Item(GUILayoutOption[] options)
		{
			Rect r = GUI.Place(new Rect());
			foreach (GUILayoutOption o in options)
			{
				if (o.kind == "Width") r.width = (float) o.value;
				else if (o.kind == "MinHeight") r.height = (float) o.value;
			}
			return r;
		}
	}
}
