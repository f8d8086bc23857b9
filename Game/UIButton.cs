/*
 * Makes a UIButtonPart clickable by polling the mouse each Update. Hover comes from a raycast
 * through the root's GUI camera. A press comes from the OnMouseButtonDown message that UIRoot
 * sends to the hit object. The release is read from Input directly, so releasing off the button
 * still ends the press. State runs Normal, Rollover, Press and back to Normal, calling the virtual
 * hooks on the way, while tab buttons stay in Press.
 */
using UnityEngine;

public class UIButton : UIButtonPart {
	
	protected bool isClick;
	private int iButtDownIdx = -1;
	
	public bool isTabButton { get; set; }
	
	public override ButtonState state
	{
		get
		{
			return base.state;
		}
		set
		{
			base.state = value;
			
			switch(btnState)
			{
			case ButtonState.Normal:
                if (isTabButton)
                {
                    isTabButton = false;
                }
				break;
			case ButtonState.Rollover:
				break;
			case ButtonState.Press:
				break;
			case ButtonState.Disable:
				break;
			}

			if (renderer != null && myRoot != null)
			{
				SetShaderValues();
			}
		}
	}
	
	protected override void Start()
	{
		base.Start();
		isTabButton = false;
	}
	
	public override void Update() {
		base.Update();
		bool bRollover = Rollover();
		// Only a Normal button can start hovering, so disabled or pressed buttons ignore hover
		// here.
		if (state == ButtonState.Normal && bRollover)
        {
            state = ButtonState.Rollover;
            OnEnterButton();
        }

        if (state == ButtonState.Rollover)
        {
            if (!bRollover)
            {
                state = ButtonState.Normal;
                OnLeaveButton();
            }
            else
            {
                OnRollover();
            }
        }
		
		if(state == ButtonState.Press && iButtDownIdx >= 0 && Input.GetMouseButtonUp(iButtDownIdx))
		{
			// OnClick needs both a left-button press and the mouse still over the button at
			// release.
			if(isClick)
			{				
				if(bRollover)
				{
					OnClick();
				}
				isClick = false;
			}
			if (state == ButtonState.Press && !isTabButton)
			{
				state = ButtonState.Normal;
			}
			iButtDownIdx = -1;
		}
    }
	
	public override void OnMouseButtonDown(int iButton)
	{
		iButtDownIdx = iButton;
		base.OnMouseButtonDown(iButton);

		if (state != ButtonState.Rollover)
		{
			return;
		}

		// Only the left button arms a click; other buttons still put the button in Press but never
		// fire OnClick.
		if (iButton == 0)
		{
			isClick = true;
		}
		state = ButtonState.Press;
	}
	
    protected virtual void OnClick()
    {

    }

    protected virtual void OnEnterButton()
    {

    }

    protected virtual void OnLeaveButton()
    {

    }

    protected virtual void OnRollover()
    {

    }

    private bool Rollover()
    {
        if (myRoot != null)
        {
            // The screen-normalised mouse is mapped into the GUI camera's viewport, e.g. x 750 on
            // a 1000-wide screen with rect x 0.5 and width 0.5 gives (0.75 - 0.5) / 0.5 = 0.5;
            // points on or outside the viewport edges never count as hover.
            Vector2 mousePos = Input.mousePosition;
			Vector2 viewportPos;
			viewportPos.x = mousePos.x / Screen.width;
			viewportPos.y = mousePos.y / Screen.height;
			viewportPos -= new Vector2(myRoot.guiCam.rect.x, myRoot.guiCam.rect.y);
			
			Vector3 viewportPoint = new Vector3(viewportPos.x / myRoot.guiCam.rect.width, viewportPos.y / myRoot.guiCam.rect.height, 0);
			if(viewportPoint.x > 0 && viewportPoint.y > 0 && viewportPoint.x < 1 && viewportPoint.y < 1)
			{
				Ray ray = myRoot.guiCam.ViewportPointToRay(viewportPoint);
            	RaycastHit rayInfo;
            	if (Physics.Raycast(ray, out rayInfo, Mathf.Infinity, myRoot.GUICamera.cullingMask))
            	{
            	    return rayInfo.collider.gameObject == gameObject;
            	}
			}
        }
        return false;
    }
}
