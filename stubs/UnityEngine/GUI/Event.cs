// Stand-in for the game engine's Event and EventType (UnityEngine): the event the current OnGUI pass handles.
namespace UnityEngine
{
	public enum EventType { KeyDown = 4, Repaint = 7, Used = 12 }

	public sealed class Event
	{
		internal Event(EventType type, KeyCode keyCode, char character)
		{
			this.type = type;
			this.keyCode = keyCode;
			this.character = character;
		}

		/// The event of the OnGUI pass under way; null outside OnGUI.
		public static Event current { get; internal set; }

		public EventType type { get; private set; }
		public KeyCode keyCode { get; }
		public char character { get; }

		public void Use() { type = EventType.Used; }
	}
}
