/*
 * Game-wide progress: beaten levels, collected essence and unlocked creavures and worlds, each
 * starting as an empty array so none is null after construction. Only non-Level essence is stored
 * here, once per id, and per-type totals sum the counts.
 */
using System.Collections;

public class GameData {
	public string[] levelsBeaten;
	public Essence[] collectedEssence;
	public string[] creavuresUnlocked;
	public string[] worldsUnlocked;
	
	public GameData ()
	{
		levelsBeaten = new string[0];
		collectedEssence = new Essence[0];
		creavuresUnlocked = new string[0];
		worldsUnlocked = new string[0];
	}
	
	public void MarkEssenceCollected (Essence e)
	{
		if (e.type != EssenceType.Level && !IsEssenceCollected (e)) {
			// Grows the array by copying through an ArrayList, so each add copies the whole array.
			ArrayList list = new ArrayList (collectedEssence);
			list.Add (e);
			collectedEssence = (Essence[])list.ToArray (typeof(Essence));
		}
	}
	
	public bool IsEssenceCollected (Essence e)
	{
		return System.Array.IndexOf (collectedEssence, e) >= 0;
	}
	
	public int GetCollectedEssence (EssenceType t)
	{
		int total = 0;
		for (int i = 0; i < collectedEssence.Length; i++) {
			if (collectedEssence [i].type == t) {
				total += collectedEssence [i].count;
			}
		}
		return total;
	}
}
