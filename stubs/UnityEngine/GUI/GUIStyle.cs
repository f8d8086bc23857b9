// Stand-in for the game engine's GUIStyle, GUISkin and GUILayoutOption (UnityEngine): a style known by name (nothing is drawn),
// the skin object scripts assign, and a layout option.
namespace UnityEngine
{
	public sealed class GUIStyle
	{
		public GUIStyle() { name = ""; }

		public string name { get; set; }

		public static implicit operator GUIStyle(string styleName) { return new GUIStyle { name = styleName ?? "" }; }
	}

	public sealed class GUISkin : ScriptableObject { }

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly object value;

		internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
	}
}
