using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leaves a print under the stepping foot, turned to lie on the ground; the oldest print goes once
/// more than maxPrints lie about.
/// </summary>
public class CharacterFootprints : MonoBehaviour
{
	public GameObject printPrefab;
	public Transform leftFoot;
	public Transform rightFoot;
	public int maxPrints = 12;

	private readonly Queue<GameObject> prints = new Queue<GameObject>();

	public void CreatePrint(Handedness foot, Vector3 groundNormal)
	{
		Transform at = foot == Handedness.Left ? leftFoot : rightFoot;
		if (printPrefab == null || at == null)
		{
			return;
		}
		Quaternion lie = Quaternion.FromToRotation(Vector3.up, groundNormal) * Quaternion.Euler(0f, at.eulerAngles.y, 0f);
		prints.Enqueue((GameObject)Instantiate(printPrefab, at.position, lie));
		while (prints.Count > maxPrints)
		{
			Destroy(prints.Dequeue());
		}
	}
}
