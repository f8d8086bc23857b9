using System.Collections;

namespace MelbeTix.Multiplayer.Events
{
	/// <summary>
	/// A custom game event sent to the other players of a room, about the object view named by Subject.
	/// </summary>
	public class MuseEvent
	{
		public int Subject = -1;
		public string Name;
		public Hashtable Data = new Hashtable();

		public override string ToString() { return "MuseEvent " + Name + " on " + Subject; }
	}
}
