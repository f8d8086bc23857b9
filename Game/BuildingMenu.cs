using LitJson;
using UnityEngine;

/// <summary>
/// The window of a building under construction: one label a material of the building's item ("materials", as
/// {"item":{"id"},"count"}) with the count owned and needed; the build button tends the building, which uses them up.
/// </summary>
public class BuildingMenu : MonoBehaviour
{
	private static BuildingMenu instance;

	public UILabel[] materialLabels;
	public UIWidget buildButton;
	public UIWidget closeButton;
	public int ObjId;

	private bool isShow;

	/// <summary>
	/// Found lazily among the objects tagged "Nest".
	/// </summary>
	public static BuildingMenu Instance
	{
		get
		{
			if (instance == null)
			{
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Nest"))
				{
					instance = obj.GetComponent<BuildingMenu>();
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
			foreach (Transform child in transform)
			{
				child.gameObject.SetActiveRecursively(value);
			}
		}
	}

	void Start()
	{
		IsShow = isShow;
	}

	public void SetBuildingMatJsData(JsonData itemData)
	{
		JsonData materials = itemData.Contains("materials") ? itemData["materials"] : null;
		for (int i = 0; i < materialLabels.Length; i++)
		{
			if (materials == null || i >= materials.Count)
			{
				materialLabels[i].Text = string.Empty;
				continue;
			}
			int itemId = (int)materials[i]["item"]["id"];
			string name;
			string error;
			if (!MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId(itemId, out name, out error))
			{
				name = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(itemId)["name"].ToString();
			}
			materialLabels[i].Text = name + " " + MuseSingleton<InventorySystem>.Instance.GetItemCount(itemId) + " / " + (int)materials[i]["count"];
		}
	}

	private void OnMouseButtonUpChild(UIWidget button)
	{
		if (button == buildButton)
		{
			MuseSingleton<NestSystem>.Instance.CareItems(ObjId, false);
		}
		if (button == buildButton || button == closeButton)
		{
			IsShow = false;
		}
	}
}
