using System.Collections;

using MelbeTix.Multiplayer;

/// <summary>
///	Sorts players for the leaderboard: highest score first, ties by player number.
/// </summary>
public class ScorePlayerSorter : IComparer {
	
	public int Compare(object x, object y) {
		MusePlayer a = (MusePlayer) x;
		MusePlayer b = (MusePlayer) y;
		if (a.Score != b.Score) {
			return b.Score.CompareTo(a.Score);
		}
		return a.playerNumber.CompareTo(b.playerNumber);
	}
}
