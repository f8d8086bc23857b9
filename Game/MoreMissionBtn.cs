/*
 * Runs one button of the mission grid: once shown, its icon grows from nothing to a 121-pixel
 * square, placed by order along x and column along y using MoreMissionMenu's margins. When full
 * size is reached it writes the mission's title, sets its font size and shows the completion image
 * for a completed mission. The icon texture comes from iconPrefab, filled by DownloadIcon, and a
 * click opens DetailedMissionMenu for this button's missionId.
 */
using UnityEngine;

public class MoreMissionBtn : MonoBehaviour {
    //-------------------------
    private const string missionIdTextEn = "Mission:";
    private const string missionIdTextTw = "任務：";
    private int column = 0;
    private bool isShow = false;
    private float timer = 0f;
    private bool needUpdate = false;
    public int missionId = -1;
    private HintLabel missionTitle;
    private MoreMissionBtnCompleteImg childCompleteImg;
    private int order = -1;

    public int Column
    {
        get { return column; }
        set { this.column = value; }
    }

    public int Order
    {
        get { return order; }
        set { this.order = value; }
    }

    /// <summary>
    /// Resets the timer and raises needUpdate, so every show replays the growth.
    /// </summary>
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            this.isShow = value;
            this.timer = 0f;
            this.needUpdate = true;
        }
    }
    //-----------------------------
	
	public float speed = 150f;
	private int finalSize = 121;

    // Use this for initialization
    void Start()
    {
		// The title label and completion image are looked up by child name only when the button
		// has children.
		if(gameObject.transform.GetChildCount() >= 1)
		{
			this.missionTitle = 
				transform.FindChild("MoreMissionBtnName").gameObject.GetComponent(typeof(HintLabel)) as HintLabel;
			this.childCompleteImg = 
				transform.FindChild("MoreMissionBtnCompleteImg").
					gameObject.GetComponent(typeof(MoreMissionBtnCompleteImg)) as MoreMissionBtnCompleteImg;
		}
    }

    // Update is called once per frame
    void Update()
    {
        if (this.needUpdate == true)
        {
            if (isShow == true)
            {
				// The texture is copied on every frame of the growth, so an icon that arrives
				// during it is picked up.
				if(iconPrefab != null)
				{
					guiTexture.texture = iconPrefab.guiTexture.texture;
				}
			
                // With speed 150 the size reaches 121 after about 0.81 s, e.g. 60 pixels at 0.4 s.
                int size = (int)(this.timer * speed);
				if(size >= finalSize) // mission title
				{
                    Mission mission = NestMissionMenu.Instance.GetMissionById(this.missionId);
					size = finalSize;
					needUpdate = false;
                    // A mission without a name is titled "Mission: " plus its id.
                    if(mission.nameText == null || mission.nameText == string.Empty || mission.nameText == string.Empty)
                    {
                        this.missionTitle.guiText.text = "Mission: " + missionId;
                    }
                    else
                    {
                        this.missionTitle.guiText.text = mission.nameText;
                    }
					// The title uses the button's grid formula, offset by btnTextLeftEdge in x and
					// btnTextTopEdge in y.
					this.missionTitle.SetPosition(new Vector2(
	                                                          MoreMissionMenu.Instance.leftEdgeRatio * Screen.width +
	            												  MoreMissionMenu.Instance.btnLeftEdge + MoreMissionMenu.Instance.btnTextLeftEdge + 
																  (MoreMissionMenu.Instance.btnHorEdge + size) * order,
	           													  Screen.height * (1 - MoreMissionMenu.Instance.upperEdgeRatio) - 
																  MoreMissionMenu.Instance.menuTitleHeight - 
																  MoreMissionMenu.Instance.menuTopEdge - 
																  MoreMissionMenu.Instance.btnVerEdge -
																  MoreMissionMenu.Instance.btnTextTopEdge -
																  (size + MoreMissionMenu.Instance.btnVerEdge) * column)
					);
					this.missionTitle.guiText.fontSize = 20;
                    if (this.childCompleteImg != null && NestMissionMenu.Instance.GetMissionById(this.missionId).completed == true)
					{
						this.childCompleteImg.IsShow = true;
					}

				}
				else // hide mission title
				{
					timer += Time.deltaTime;
					this.missionTitle.guiText.text = string.Empty;
				}
				
				// size is part of the step between buttons, so buttons with a higher order or
				// column move outward while growing and settle once size is 121, at a step of
				// btnHorEdge + 121 across and btnVerEdge + 121 between columns.
				float left = 
					MoreMissionMenu.Instance.leftEdgeRatio * Screen.width +
					MoreMissionMenu.Instance.btnLeftEdge + 
					(MoreMissionMenu.Instance.btnHorEdge + size) * order;
            	
				float top = Screen.height * (1 - MoreMissionMenu.Instance.upperEdgeRatio) - 
					MoreMissionMenu.Instance.menuTitleHeight - 
					MoreMissionMenu.Instance.menuTopEdge - 
					MoreMissionMenu.Instance.btnVerEdge - (size + MoreMissionMenu.Instance.btnVerEdge) * column;
                
				gameObject.guiTexture.pixelInset = new Rect(left, top, size, size);
            }
            else
            {
                // Hidden buttons are moved off screen every frame until IsShow is set again.
                gameObject.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
				this.missionTitle.guiText.text = string.Empty;
            }
        }
        else
        {
        }
    }
	
	public GameObject iconPrefab { get; set; }
	
	/// <summary>
	/// Reuses an object named after the icon or asks PrefabInstantiater for one; Update copies that
	/// object's texture onto the button.
	/// </summary>
	public void DownloadIcon(string iconName)
	{
		GameObject obj = GameObject.Find(iconName);
		if(obj == null)
		{
			MuseLog.Log("[Info] Unable to find the icon: " + iconName + ", try to download it.");
			PrefabInstantiater instantiater = new PrefabInstantiater();
			object[] parameters = new object[]{iconName, new Vector3(0f, 0f, 0f), iconName};
			
			object resultObject = instantiater.InstantiateItem("NonNestItemCreation", parameters);	
			this.iconPrefab = resultObject as GameObject;
		}
		else
		{
			this.iconPrefab = obj;
		}
	}
	
	public void DownloadIcon(int mid)
	{
		// Leaves iconPrefab unchanged when no mission has this id.
		Mission mission = NestMissionMenu.Instance.GetMissionById(mid);
		if(mission != null)
		{
			this.DownloadIcon(mission.icon);
		}
	}
	
	void OnMouseOver()
	{
		gameObject.guiTexture.color = new Color(0.8f, 0.8f, 0.8f, 0.8f);
	}
	void OnMouseExit()
	{
		gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
	
	/// <summary>
	/// MissionId is set before IsShow; the detail panel reads it only after its slide-in, which the
	/// setter restarts.
	/// </summary>
	void OnMouseUp()
	{
		DetailedMissionMenu.Instance.MissionId = this.missionId;
		DetailedMissionMenu.Instance.IsShow = true;
	}
}
