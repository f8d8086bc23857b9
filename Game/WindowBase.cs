/*
 * Slides a widget-backed window into place along one axis. Setting Show to false snaps the widget
 * slideDistance away on the side set by slideDirection. Setting it to true makes Update move
 * currentPos toward zero at speed units per second. Changes are ignored while a slide is running,
 * and Start hides the window.
 */
using UnityEngine;

public class WindowBase : MonoBehaviour
{   
    //slide
    [SerializeField] private float slideDistance;
    enum SlideDirection { LEFT = 1, RIGHT, UP, DOWN }
    [SerializeField] private SlideDirection slideDirection = SlideDirection.RIGHT;
    [SerializeField] private float speed = 0.5f;
    protected bool move = false;
    protected bool show = true;
    float currentPos;


    public virtual bool Show{
        get{return show;}
        set
        {
            // Ignored when the value is unchanged or a slide is in progress.
            if (show != value && move == false)
            {
                show = value;
                UIWidget widget = GetComponent<UIWidget>();
                if (widget != null && show == false)
                {
                    Vector2 pos = new Vector2(0, 0);
					switch(slideDirection)
					{
					// Each direction names the way the window travels, so RIGHT starts at
					// -slideDistance and moves toward zero.
					case SlideDirection.RIGHT:
						pos.x = -slideDistance;
						currentPos = -slideDistance;
						break;
					case SlideDirection.LEFT:
						pos.x = slideDistance;
						currentPos = slideDistance;
						break;
					case SlideDirection.UP:
						pos.y = -slideDistance;
						currentPos = -slideDistance;
						break;
					case SlideDirection.DOWN:
						pos.y = slideDistance;
						currentPos = slideDistance;
						break;
					}
                    widget.Position = pos;
                }
                // Only showing starts a slide; hiding snaps straight to the offset.
                move = show;
            }   
        }
    }

	protected virtual void Start()
	{
		Show = false;
	}
	
	protected virtual void Update()
	{
		if (move)
		{	
			float distance = -currentPos;
			float actMove = (distance > 0)? Time.deltaTime * speed : -Time.deltaTime * speed;
			
			
			// E.g. currentPos -0.1, speed 0.5 and deltaTime 0.3 give a step of 0.15, clamped to
			// 0.1, which lands exactly on 0 and ends the slide.
			if (Mathf.Abs (actMove) > Mathf.Abs (distance))
			{
				actMove = distance;
				move = false;
			}
			
			currentPos += actMove;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				Vector2 pos = new Vector2(0, 0);
				switch(slideDirection)
				{
				case SlideDirection.LEFT:
				case SlideDirection.RIGHT:
					pos.x = currentPos;
					break;
				case SlideDirection.UP:
				case SlideDirection.DOWN:
					pos.y = currentPos;
					break;
				}
				widget.Position = pos;
			}
		}
	}
}
