/*
 * Draws one row of the reward panel, a count and item name with an icon to its left, placed
 * against the panel rect MissionRewardUI reports. MissionRewardUI sets order, text and iconName,
 * then IsShow. Because needUpdate is never cleared here, the row is laid out again every frame
 * while shown and hidden again every frame while not.
 */
using LitJson;
using UnityEngine;

public class MissionRewardItem : MonoBehaviour
{
    private bool needUpdate = false;
    private bool isShow = false;
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            this.needUpdate = true;
        }
    }
	
	public string RewardItemText
	{
		get
		{
			return rewardItemText.guiText.text;
		}
		set
		{
			rewardItemText.guiText.text = value;
		}
	}
    public string iconName { get; set; }
	public HintLabel rewardItemText;
	public GUITexture rewardItemIcon;
	
	public int order = -1;
	/// <summary>
	/// Rows step by lineEdge + lineHeight = 70 pixels: order 0 sits 170 pixels below the panel's
	/// yMax, order 2 sits 310 below.
	/// </summary>
	private float lineHeight = 30f;
	private float lineEdge = 40f;
	public float upperEdge = 100f;
	public float iconLeftEdge = 60f;
	public float textLeftEdge = 110f;
	public float iconSize = 41f;
	
	private bool isOk = false;
	private string loadedIconName = null;
    // Use this for initialization
    void Start()
    {
		// With a missing reference Update never does anything for this row.
		isOk = CheckElement();
    }
	
    // Update is called once per frame
    void Update()
    {
        if (this.needUpdate && isOk)
        {
            if (isShow)
            {
                // An order of -1 leaves the row unplaced.
                if(order != -1)
				{
					Rect uiRect = MissionRewardUI.Instance.GetRewardUiRect();
					
					rewardItemText.SetPosition(
						new Vector2(uiRect.xMin + this.textLeftEdge, 
							uiRect.yMax - this.upperEdge - (lineEdge + lineHeight) * (order + 1))
					);
					
					// An empty, null or "None" icon name shows the panel's noImgRewardItem texture
					// instead.
					if(this.iconName == string.Empty || this.iconName == "None" || this.iconName == null)
					{
						rewardItemIcon.texture = MissionRewardUI.Instance.noImgRewardItem;
					}
					else
					{					
						// The download is requested only once per icon name. The lookup below repeats
						// every frame until an object with that name exists and carries a
						// UIWidget.
						if(loadedIconName != iconName)
						{
							this.DownloadIcon(iconName);
						}
						
						GameObject obj = GameObject.Find(iconName);
						if(obj != null)
						{
							UIWidget widget = obj.GetComponent<UIWidget>();
							if(widget != null)
							{
								rewardItemIcon.texture = widget.ActiveMaterial.mainTexture;
							}
						}			                 
					}
					
					// The icon is lowered by half its size, so its 41-pixel square is centred on
					// the text's y; its x is 60 pixels into the panel against 110 for the text.
					rewardItemIcon.pixelInset = new Rect(
						uiRect.xMin + this.iconLeftEdge, 
							uiRect.yMax - this.upperEdge - (lineEdge + lineHeight) * (order + 1) - iconSize / 2, 
						iconSize, iconSize);
				}
            }
            else
            {
                rewardItemText.guiText.text = string.Empty;
				rewardItemIcon.pixelInset = new Rect(-1000, -1000, 0, 0);
            }
        }
        else
        {
        }
    }
	
	private bool CheckElement()
	{
		if(rewardItemText == null)
		{
			MuseLog.LogError("[Error] Unable to find \"rewardItemText\" in MissionRewardItem prefab, please check it.");
			return false;
		}
		else if(rewardItemIcon == null)
		{
			MuseLog.LogError("[Error] Unable to find \"rewardItemIcon\" in MissionRewardItem prefab, please check it.");
			return false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// The instance is created off screen at -1000, so only its material texture is used.
	/// loadedIconName is set even when the object already existed.
	/// </summary>
	private void DownloadIcon(string iconName)
	{
		GameObject obj = GameObject.Find(iconName);
		if(obj == null)
		{
			MuseLog.Log("[Info] Unable to find the icon: " + iconName + ", try to download it.");
			PrefabInstantiater instantiater = new PrefabInstantiater();
			object[] parameters = new object[] {
				iconName, 
                new Vector3(-1000f, -1000f, 0f), 
				iconName
			};
			instantiater.InstantiateItem("IconItemCreation", parameters);
		}
		this.loadedIconName = iconName;
	}
}
