/*
 * Marks an object keyed to an essence type and registers it with the level manager.
 */
using UnityEngine;

public class Deadfall : MonoBehaviour
{
    public EssenceType keyedTo;

	private void Awake()
	{
		LevelManager.RegisterDeadfall(this);
	}
}
