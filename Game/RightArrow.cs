using UnityEngine;

/// <summary>
/// Paging arrow placed just after the last slot, swinging with the menu's shared ArrowOffset.
/// </summary>
public class RightArrow : MonoBehaviour {

	private int firstEdge = 64;
	private int edge = 8;
	private int btnWidth = 50;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//Important code is put here to ensure the adding and subtracting neighboring item successfully
		InventoryUI invUI = NestMenu.Instance.inventoryUI;
		if(invUI == null){
			MuseLog.LogError("[Error] Unable to find InventoryUI");
			return;
		}
		
		
		//don't show the arrow while the inventory is open or the neighbor menu is hidden
		if (!invUI.Show && NeighborsMenu.IsShow)
		{
			//increase x based on number of items to display
			gameObject.guiTexture.pixelInset = new Rect(NeighborsMenu.ArrowOffset + firstEdge + NeighborsMenu.NumInOneNeighborPage * (btnWidth + edge), 0, 64, 58);
		}
		else
		{
			gameObject.guiTexture.pixelInset = new Rect(0, -100, 64, 58);
		}
	}
	
	private void OnMouseUp()
	{
		//increment page in neighbors menu and refresh
		if (NeighborsMenu.NeighborPage < NeighborsMenu.MaxNeighborPage)
		{
			NeighborsMenu.NeighborPage ++;
			MuseSingleton<AccountSystem>.Instance.readyToLoadNeighborPic = true; //Mark it so we can download the images later
			MuseLog.Log("[Info] Increase neighbor page to: " + NeighborsMenu.NeighborPage);
		}


		MuseLog.Log("[Info] Neighbor menu right arrow clicked.");
		


	}
	
	private void OnMouseOver()
	{
		gameObject.guiTexture.color = new Color(1, 1, 1, 1);
	}
	
	private void OnMouseExit()
	{
		gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}
