using System.Collections;

using MelbeTix.Multiplayer;

/// <summary>
///	Sorts games so that private and quickplay games come first.
/// </summary>
public class GameComparer : IComparer {
	
	public GameComparer() {}

	public int Compare(System.Object lobby1, System.Object lobby2) {
		MuseLobby game1 = (MuseLobby) lobby1;
		MuseLobby game2 = (MuseLobby) lobby2;
		int weight1 = 0;
		if (game1.isQuick) {
			weight1++;
		}
		if (game1.isPrivate) {
			weight1 += 2;
		}
		int weight2 = 0;
		if (game2.isQuick) {
			weight2++;
		}
		if (game2.isPrivate) {
			weight2 += 2;
		}
		// Weight is quick=1 plus private=2, so private quick is 3; subtracting first from second
		// sorts heavier games earlier.
		return (weight2 - weight1);
	}
}
