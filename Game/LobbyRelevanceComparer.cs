using System.Collections;

using MelbeTix.Multiplayer;

/// <summary>
///	Sorts lobbies so that the ones a player can join come first, fullest first.
/// </summary>
public class LobbyRelevanceComparer : IComparer {
	
	public int Compare(object x, object y) {
		MuseLobby a = (MuseLobby) x;
		MuseLobby b = (MuseLobby) y;
		if (a.Open != b.Open) {
			return a.Open ? -1 : 1;
		}
		return a.openSlots.CompareTo(b.openSlots);
	}
}
