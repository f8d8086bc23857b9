using System.Collections;

using MelbeTix.Multiplayer;

/// <summary>
///	Sorts players by their number in the lobby, the host (1) first.
/// </summary>
public class LobbyPlayerSorter : IComparer {
	
	public int Compare(object x, object y) {
		return ((MusePlayer) x).playerNumber.CompareTo(((MusePlayer) y).playerNumber);
	}
}
