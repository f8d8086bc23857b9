/*
 * Base class for a GUITexture button placed in pixels relative to its parent window's texture,
 * with a text label and edge pieces. Setting IsShow marks it for layout. Update then either
 * positions the texture, centres the label and shows the edges, or moves them all to -1000,-1000
 * and clears the text. Hovering tints the button and its child GUITextures to 0.7 grey, leaving
 * sets 0.5, and subclasses override OnMouseUp to act on a click.
 */
using UnityEngine;

public class GenernalBtn : MonoBehaviour
{
    // left top width height are in pixels, relative to the rect of the parent window
    public float left = 50.0f;
    public float top  = 60.0f;
    public float width = 50.0f;
    public float height = 40.0f;

    protected bool isShow = false;
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            needUpdate = true;
        }
    }

    public GenernalBtnEdge[] btnEdges;
    public HintLabel textLabel;
    public string Text { get; set; }

    /// <summary>
    /// Nothing in this class sets this flag back to false, so the layout is redone on every Update.
    /// </summary>
    public bool needUpdate = true;

    public GameObject parentGameObj{ get; set; }

	protected void Start () 
	{
        // A parent transform is required; the parent's GUITexture supplies the window rect.
        parentGameObj = gameObject.transform.parent.gameObject;

	}
	
	protected void Update () 
	{
        if (needUpdate && parentGameObj!=null && parentGameObj.guiTexture!=null)
        {
            if (isShow == true)
            {
                Rect parentRect = parentGameObj.guiTexture.pixelInset;

                // top is measured from the parent's yMax, e.g. a parent yMax of 400 and top 60
                // give a button yMin of 340.
                guiTexture.pixelInset = new Rect(parentRect.xMin + left, parentRect.yMax - top, width, height);
                textLabel.SetPosition(new Vector2((guiTexture.pixelInset.xMin + guiTexture.pixelInset.xMax) / 2,
                    (guiTexture.pixelInset.yMax + guiTexture.pixelInset.yMin) / 2));
                textLabel.SetText(Text);
                foreach (GenernalBtnEdge edge in btnEdges)
                    edge.IsShow = true;
            }
            else
            {
                // Hiding moves the button to -1000,-1000 with zero size instead of disabling it.
                guiTexture.pixelInset = new Rect(-1000.0f, -1000.0f, 0, 0);
                textLabel.SetPosition(new Vector2(-1000f, -1000));
                textLabel.SetText(string.Empty);
                foreach (GenernalBtnEdge edge in btnEdges)
                    edge.IsShow = false;
            }
        }
	}
	public virtual void OnMouseUp()
	{
		
	}
	public void OnMouseOver()
	{
		// Child GUITextures, such as the edges, get the same tint so the button highlights as one
		// piece.
		this.guiTexture.color = new Color( 0.7f,0.7f,0.7f,0.7f);
		for(int i = 0; i < this.gameObject.transform.GetChildCount();i ++)
		{
			GameObject childObj = this.gameObject.transform.GetChild(i).gameObject;
			if(childObj != null && childObj.guiTexture != null)
			{
				childObj.guiTexture.color = new Color( 0.7f,0.7f,0.7f,0.7f);
			}
		}
	}
	
	public void OnMouseExit()
	{
		this.guiTexture.color = new Color( 0.5f,0.5f,0.5f,0.5f);
		for(int i = 0; i < this.gameObject.transform.GetChildCount();i ++)
		{
			GameObject childObj = this.gameObject.transform.GetChild(i).gameObject;
			if(childObj != null && childObj.guiTexture != null)
			{
				childObj.guiTexture.color = new Color( 0.5f,0.5f,0.5f,0.5f);
			}
		}
	}
}
