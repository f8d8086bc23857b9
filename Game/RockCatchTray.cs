/*
 * Keeps an ordered set of the rocks currently inside this trigger, fed by enter and exit calls
 * from BallisticRockBehaviour; Count reports its size.
 */
using UnityEngine;
public class RockCatchTray : InterObject {
	private int debugCount = 0;
	
	protected MuseOrderedSet<BallisticRockBehaviour> rocks = new MuseOrderedSet<BallisticRockBehaviour>();
	
	public void RockEntered(BallisticRockBehaviour rock) {
		rocks.Add(rock);
	}
	
	public void RockLeft(BallisticRockBehaviour rock) {
		rocks.Remove(rock);
	}
	
	public int Count {
		get {
			return rocks.Count;
		}
	}
}
