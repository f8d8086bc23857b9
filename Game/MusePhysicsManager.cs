using UnityEngine;

/// <summary>
/// The scene's physics helper: answers which layers a layer collides with, from the engine's layer
/// collision matrix.
/// </summary>
public class MusePhysicsManager : MonoBehaviour
{
	public static MusePhysicsManager Instance { get; private set; }

	public int GetLayerCollisionMask(int layer)
	{
		int mask = 0;
		for (int other = 0; other < 32; other++)
		{
			if (!Physics.GetIgnoreLayerCollision(layer, other))
			{
				mask |= 1 << other;
			}
		}
		return mask;
	}

	protected void Awake()
	{
		Instance = this;
	}
}
