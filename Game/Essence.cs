/*
 * Serializable record of collected essence whose identity is its id alone: Equals and GetHashCode
 * use only id, so array lookups in GameData and LevelData match by id, and CreateNewEssence draws
 * a fresh id from MathLib.CreateUid.
 */
using System;


[Serializable]
public class Essence
{
	public EssenceType type;
	public string inLevel;
	public int count;
	public int id;
	
	public static Essence CreateNewEssence (EssenceType type, int count, string inLevel)
	{
		return new Essence () { type = type, count = count, id = MathLib.CreateUid (), inLevel = inLevel };
	}
	
	public override bool Equals (object other)
	{
		bool ret = false;
		Essence e = other as Essence;
		if (e != null) {
			ret = e.id == this.id;
		}
		
		return ret;
	}
	
	public override int GetHashCode ()
	{
		return id;
	}
}
