using UnityEngine;

/// <summary>
/// Lays out the neighbour bar every frame from AccountSystem's neighbour list and the current page;
/// the paging state is static so the arrow scripts can share it.
/// </summary>
public class NeighborsMenu : MonoBehaviour
{

	public float arrowVibrateSpeed = 8.0f;
	public float arrowVibrateFactor = 5.0f;

	private int edge = 8;
	private int firstEdge = 64;
	private int btnHeight = 50;
	private int btnWidth = 50;
	private float timer = 0.0f;

	public static int NeighborPage = 0;
	public static int MaxNeighborPage = 0;
	public static int NumInOneNeighborPage = 0;
	public static float ArrowOffset = 0.0f;
	public Texture2D addNeighborPic;
	public Texture2D noImgNeighborPic;
	
	
	private static HintLabel neighborNameHintLabel;



	public static bool isMouseOver = false;
	public static HintLabel NeighborNameHintLabel {
		get{ return neighborNameHintLabel; }
		set{ neighborNameHintLabel = value; }
	}

	public static int MouseOverOnNeighborId{
		get;
		set;
	}

	private static bool isShow = true;
	public static bool IsShow
	{
		get{ return isShow; }
		set{ isShow = value; }
	}

	//Support to other scripts, enter family menu and change to neighbor nest scenario
	private static NeighborsMenu instance;

	/// <summary>
	/// Looked up lazily among objects tagged "Nest"; stays null if none of them carries this
	/// component.
	/// </summary>
	public static NeighborsMenu Instance{

		get{ 
			if( instance == null ) {

				GameObject[] tmpGO = GameObject.FindGameObjectsWithTag("Nest");
				foreach (GameObject _mGO in tmpGO)
				{
					instance = _mGO.GetComponent<NeighborsMenu>();
					if (instance != null)
						return instance;
				}
			}

			return instance;
		}
	}


	NeighborItem[] AllNeighborItem;

	// Use this for initialization
	void Start () {


		// The number of slots in the scene sets the page size.
		this.AllNeighborItem = FindObjectsOfType(typeof(NeighborItem)) as NeighborItem[];

		NeighborsMenu.NumInOneNeighborPage = this.AllNeighborItem.Length;
		
		
		Transform tf = gameObject.transform.FindChild ("NeighborText");
		neighborNameHintLabel = ((GameObject) tf.gameObject).GetComponent (typeof(HintLabel)) as HintLabel;



		NeighborPage = 0;//It doesn't matter to be zero at first since it returns back to its starting 0 every time you load this nest scene
	}
	
	// Update is called once per frame
	void Update () {

		//Important code is put here to ensure the adding and subtracting neighboring item successfully
		InventoryUI invUI = NestMenu.Instance.inventoryUI;
		if(invUI == null){
			MuseLog.LogError("[Error] Unable to find InventoryUI");
			return;
		}

		
		if( MuseSingleton<AccountSystem>.Instance.neighborLoaded == true && invUI.Show == false && isShow == true ){
		//Disable the neighbors' pics and member label when open the inventory

			foreach (NeighborItem n in this.AllNeighborItem)
			{
				// Every slot is reset to -1 first, so slots past the end of the list become
				// add-neighbour slots.
				n.NeighborId = -1;
				
			}
			
			int counter = 0;
			// Skips the first page × page-size neighbours; page 1 with 5 slots starts at the sixth
			// key. The order follows the dictionary's key enumeration.
			int firstEmptyItemIndex = NumInOneNeighborPage*NeighborPage;
			
			foreach (int nId in MuseSingleton<AccountSystem>.Instance.AllNeighbors.Keys)
			{
				if (firstEmptyItemIndex > 0) {
					firstEmptyItemIndex--;
				} else {
					if (counter >= this.AllNeighborItem.Length){
						break;
					}
					
					this.AllNeighborItem[counter].NeighborId = nId;
					counter++;
				}
			}
			
			
			int j = 0;
			bool isFindMark = false;
			foreach (NeighborItem n in this.AllNeighborItem)
			{
				//reposition guitextures
				n.guiTexture.pixelInset = new Rect(firstEdge + j * (btnWidth + edge), edge,
				                                   btnWidth, btnHeight);



				if(MuseSingleton<AccountSystem>.Instance.NeighborPicTexMap.ContainsKey(n.NeighborId) == true && MuseSingleton<AccountSystem>.Instance.NeighborPicTexMap[n.NeighborId] != null){
					
					n.guiTexture.texture = MuseSingleton<AccountSystem>.Instance.NeighborPicTexMap[n.NeighborId];
				}else if( n.NeighborId == -1) {
					
					n.guiTexture.texture = addNeighborPic;
				}else{
					
					n.guiTexture.texture = noImgNeighborPic;
				}
				
				
				if(n.NeighborId == MuseSingleton<AccountSystem>.Instance.viewingNeighborId)
				{//Find the mark
					GameObject neighborMark = GameObject.Find("NeighborIndicator");
					// The indicator is centred over slot j; with 50 px buttons and 8 px gaps, slot
					// 2 is at x = 64 + 116 + 15 = 195.
					neighborMark.guiTexture.pixelInset = new Rect(firstEdge + j * (btnWidth + edge) + (btnWidth - 19)/2, btnHeight, 24, 56);
					isFindMark = true;
				}
				
				// Until the viewed neighbour's slot is found, the indicator is parked offscreen;
				// once it is found later slots leave it alone.
				if(!isFindMark){
					GameObject neighborMark = GameObject.Find("NeighborIndicator");
					neighborMark.guiTexture.pixelInset = new Rect(0,-100, 24, 56);
				}

				j++;
			}
			
			timer += Time.deltaTime * arrowVibrateSpeed;
			ArrowOffset = Mathf.Sin(timer) * arrowVibrateFactor;
			
			// Wraps the phase at 2π so the timer stays small and the sine loops without a jump.
			if(timer > 6.28318548f){
				timer = 0;
			}

		}
		else
		{///Put the Neighbors Pics and the Neighbors names offscreen
			GameObject neighborMark = GameObject.Find("NeighborIndicator");
			neighborMark.guiTexture.pixelInset = new Rect(0,-100, 24, 56);
			
			foreach (NeighborItem n in this.AllNeighborItem)
			{
				n.guiTexture.pixelInset = new Rect(0,-100, btnWidth, btnHeight);
			}
		}
		//Clear the Neighbor Title
		if (isMouseOver == false){
			neighborNameHintLabel.guiText.text = "";
		}
	}
}
