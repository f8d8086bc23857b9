/*
 * Progress within the current level: the scene name, the variant id, the last checkpoint id and
 * the Level-type essence collected. StartLevel clears the essence list, and the essence methods
 * mirror GameData but accept only Level essence, adding each id once.
 */
using System.Collections;

public class LevelData {
	public string levelId;
	public string dynamicId;
	
	public string lastCheckpointId;
	public Essence[] collectedEssence;
	
	public LevelData ()
	{
		collectedEssence = new Essence[0];
	}
	
	public void SetCheckpointId (string id)
	{
		lastCheckpointId = id;
	}
	
	public string GetLastCheckpointId ()
	{
		return lastCheckpointId;
	}
	
	public void StartLevel (CreavuresLevel level, string dynamicId)
	{
		this.levelId = level.sceneName;
		this.dynamicId = dynamicId;
		this.collectedEssence = new Essence[0];
	}
	
	public void MarkEssenceCollected (Essence e)
	{
		// Non-Level essence is ignored here; GameState sends it to GameData.
		if (e.type == EssenceType.Level && !IsEssenceCollected (e)) {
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
