using UnityEngine;

/// <summary>
/// The Accept button of a neighbour-care row: accepts the help of neighbour playerId.
/// </summary>
public class NeighborCareAcceptBtn : MonoBehaviour
{
	public int playerId;

	void OnMouseUp()
	{
		NeighborCareMsg.Instance.Answer(playerId, true);
	}
}
