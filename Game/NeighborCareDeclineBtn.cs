using UnityEngine;

/// <summary>
/// The Decline button of a neighbour-care row (its parent): laid out right of the row's Accept button, with the row's
/// two end pieces beside it; a click declines the help of neighbour playerId.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class NeighborCareDeclineBtn : MonoBehaviour
{
	public int playerId;
	public int Order;
	public HintLabel textLabel;

	private bool isShow;
	private bool needUpdate;

	public bool IsShow
	{
		get { return isShow; }
		set
		{
			isShow = value;
			needUpdate = true;
		}
	}

	void Update()
	{
		if (!needUpdate)
			return;
		needUpdate = false;
		SingleNeighborCare row = transform.parent.GetComponent<SingleNeighborCare>();
		Rect rect = new Rect(-1000, -1000, 0, 0);
		Rect menu = NeighborCareMsg.Instance.MenuRect();
		float y = menu.yMax - row.topEdge - (row.eachEdge + row.singleCareHeight) * Order;
		if (isShow)
		{
			rect = new Rect(menu.xMax - row.declineBtnRight, y - row.declineBtnHeight / 2 - 5, row.declineBtnWidth, row.declineBtnHeight);
		}
		guiTexture.pixelInset = rect;
		row.DeclineLeftEndTexture.pixelInset = isShow ? new Rect(rect.xMin - 10, rect.yMin, 10, rect.height) : rect;
		row.DeclineRightEndTexture.pixelInset = isShow ? new Rect(rect.xMax, rect.yMin, 10, rect.height) : rect;
		textLabel.SetText(isShow ? "Decline" : string.Empty);
		textLabel.SetPosition(isShow ? new Vector2((rect.xMin + rect.xMax) / 2, y - 5) : new Vector2(-1000, -1000));
	}

	void OnMouseUp()
	{
		NeighborCareMsg.Instance.Answer(playerId, false);
	}
}
