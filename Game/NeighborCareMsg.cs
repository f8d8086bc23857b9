using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel of neighbours' help waiting for an answer: one row for each neighbour on the first page of
/// NestSystem.PageOfNeighborCare. Answering a row tells the server and takes that neighbour off, so the next ones move
/// up; the panel closes with the last. While it is up the player and the home menus are put away.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class NeighborCareMsg : MonoBehaviour
{
	private static NeighborCareMsg instance;

	public SingleNeighborCare[] rows = new SingleNeighborCare[0];
	public int numOfEachPage = 3;
	public float width = 560.0f;
	public float height = 330.0f;

	private bool isShow;

	/// <summary>
	/// Found lazily among the objects tagged "Nest".
	/// </summary>
	public static NeighborCareMsg Instance
	{
		get
		{
			if (instance == null)
			{
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Nest"))
				{
					instance = obj.GetComponent<NeighborCareMsg>();
					if (instance != null)
						return instance;
				}
			}
			return instance;
		}
	}

	public bool IsShow
	{
		get { return isShow; }
		set
		{
			isShow = value;
			guiTexture.pixelInset = value ? new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height) : new Rect(-1000, -1000, 0, 0);
			List<int> page = null;
			if (value)
				MuseSingleton<NestSystem>.Instance.PageOfNeighborCare.TryGetValue(0, out page);
			for (int i = 0; i < rows.Length; i++)
			{
				if (page != null && i < page.Count)
				{
					rows[i].Order = i;
					rows[i].PlayerId = page[i];
				}
				rows[i].IsShow = page != null && i < page.Count;
			}
			NestMenu.Instance.nestControl.SetPlayerActive(!value);
			NeighborsMenu.IsShow = !value;
			MouseCursorMode.IsShow = !value;
			NestMissionMenu.Instance.IsShow = !value;
		}
	}

	public Rect MenuRect()
	{
		return guiTexture.pixelInset;
	}

	/// <summary>
	/// Accepts or declines the help of neighbour playerId.
	/// </summary>
	public void Answer(int playerId, bool accept)
	{
		NestSystem nest = MuseSingleton<NestSystem>.Instance;
		nest.AcceptNeighborCare(playerId, accept);
		nest.AllNeighborCaredName.Remove(playerId);
		nest.AllNeighborCaredTarget.Remove(playerId);
		nest.BuildNeighborCarePage();
		IsShow = nest.AllNeighborCaredName.Count > 0;
	}
}
