/*
 * Runs the GUI camera and the mouse for a tree of UI widgets. It gives the camera an orthographic
 * projection in which one world unit is one screen pixel, and places the camera's viewport from a
 * position, scale and anchor. It broadcasts OnLayoutChanged to its children whenever the
 * resolution, those settings or the camera pose change. Each Update also reads back viewport edits
 * made elsewhere, and raycasts mouse button events onto the hit object as SendMessage calls.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIRoot : MonoBehaviour 
{
	
	public Camera guiCam;
	public DeviceOrientation defaultOrientation = DeviceOrientation.LandscapeLeft;
	public List<DeviceOrientation> validOrientations = 
		new List<DeviceOrientation>(new DeviceOrientation[]{DeviceOrientation.LandscapeLeft, DeviceOrientation.LandscapeRight});

    Transform guiCamTransform;
    float fPrevResX;
    float fPrevResY;
    /// <summary>
    /// Height divided by width, e.g. 0.75 for a 1024x768 camera.
    /// </summary>
    float fAspectRatio;
    /// <summary>
    /// Forces Update to recompute and broadcast on the first frame, even when nothing differs.
    /// </summary>
    bool bBroadCastForTheFirstTime;

	[SerializeField]
	protected TextAnchor _anchor = TextAnchor.LowerLeft;
	[SerializeField]
    protected Vector2 _position = MathLib.V2Zero;
	[SerializeField]
    protected Vector2 _scale = MathLib.V2One;
	[SerializeField]
	protected Space _positionSpace;
	[SerializeField]
	protected Space _scaleSpace;
	
	//Remember previous values
	TextAnchor prevAnchor;
	Vector2 prevPosition;
	Space prevPosSpace;
	Vector2 prevScale;
	Space prevScaleSpace;
	
	Rect prevRect;
	Vector3 prevCameraPos;
	Quaternion prevCameraRot;
	
	DeviceOrientation prevOrientation;

    void Awake()
    {
        // Awake requires guiCam to be assigned; seeding prevRect keeps the read-back in Update
        // from firing on the first frame.
        guiCamTransform = guiCam.transform;
        bBroadCastForTheFirstTime = true;
		prevRect = guiCam.rect;
        CalculateOrthoPerspective();
        BroadcastMessage("OnLayoutChanged", this);
    }

    // Use this for initialization
    void Start()
    {
		CalculateOrthoPerspective();
        BroadcastMessage("OnLayoutChanged", this); //Tell everybody the resolution has changed!
    }

    void OnEnable()
    {
        CalculateOrthoPerspective();
        BroadcastMessage("OnLayoutChanged", this); //Tell everybody the resolution has changed!
    }

    void NeedRoot(UIWidget widget)
    {
        // Answers a widget that sent NeedRoot upwards by sending the layout message only to that
        // widget.
        widget.SendMessage("OnLayoutChanged", this);
    }
				
	// Update is called once per frame
    public void Update()
    {
        // A change in camera pixel size or in the placement settings moves the viewport and tells
        // every widget; the first-frame flag makes this run once at start.
        if (fPrevResX != (float)guiCam.pixelWidth
            || fPrevResY != (float)guiCam.pixelHeight
            || bBroadCastForTheFirstTime
			|| prevAnchor != _anchor
			|| prevPosition != _position
			|| prevPosSpace != _positionSpace
			|| prevScale != _scale
			|| prevScaleSpace != _scaleSpace)
        {
			SetViewPortRect();
            // Passing false leaves the camera where it is, so a resize does not undo camera moves.
            CalculateOrthoPerspective(false);
            bBroadCastForTheFirstTime = false;
			prevAnchor = _anchor;
			prevPosition = _position;
			prevPosSpace = _positionSpace;
			prevScale = _scale;
			prevScaleSpace = _scaleSpace;
			// Taking the rect here stops the read-back below from treating this viewport move as
			// an outside edit.
			prevRect = guiCam.rect;
            BroadcastMessage("OnLayoutChanged", this); //Tell everybody the resolution has changed!
        }
        else if (guiCam.transform.position != prevCameraPos
                || prevCameraRot != guiCam.transform.rotation)
        {
            //update just in case the 3D camera Has moved, and may have moved relative to something we've pinned to it.
            BroadcastMessage("OnLayoutChanged", this);
            // The pose is stored only in this branch, so if the camera moves during a frame that
            // took the first branch, the move is broadcast again on the next frame.
            prevCameraPos = guiCam.transform.position;
            prevCameraRot = guiCam.transform.rotation;
        }
        
		// When the camera rect is changed elsewhere, position and scale are read back from it.
		// The anchor offset that SetViewPortRect applied is added back, so the stored position
		// stays at the anchor point.
		if(prevRect != guiCam.rect)
		{
			prevRect = guiCam.rect;
			Vector2 offset = AnchorOffset(new Vector2(guiCam.rect.width, guiCam.rect.height));
			if(_positionSpace == Space.Pixel)
			{
				_position.x = guiCam.pixelRect.x - offset.x * Screen.width;
				_position.y = guiCam.pixelRect.y - offset.y * Screen.height;
			}
			else
			{
				_position.x = guiCam.rect.x - offset.x;
				_position.y = guiCam.rect.y - offset.y;
			}
	
			if(_scaleSpace == Space.Pixel)
			{
				_scale.x = guiCam.pixelRect.width;
				_scale.y = guiCam.pixelRect.height;
			}
			else
			{
				_scale.x = guiCam.rect.width;
				_scale.y = guiCam.rect.height;
			}
		}
		//Check for mouse input.
		HandleMouseInput();
    }

    /// <summary>
    /// The root's own object is among the receivers of its broadcasts, so this empty handler
    /// guarantees at least one receiver for the BroadcastMessage calls that use the default
    /// options.
    /// </summary>
    protected virtual void OnLayoutChanged(UIRoot theRoot)
    {

    }

    private void CalculateOrthoPerspective(bool bResetPosition = true)
    {
        fPrevResX = (float)guiCam.pixelWidth;
        fPrevResY = (float)guiCam.pixelHeight;

        fAspectRatio = fPrevResY / fPrevResX;

        float fWidth = fPrevResX;
        float fHeight = fPrevResY;

        const float zNear = 1.0f;
        const float zFar = 20000.0f;

        Matrix4x4 guiCamProjection = guiCam.projectionMatrix;

        // The 2/width and 2/height scales map width x height world units onto clip space -1..1, so
        // one unit is one pixel; e.g. a width of 1024 gives 2/1024.
        guiCamProjection[0, 0] = 2.0f / fWidth;
        guiCamProjection[0, 1] = 0.0f;
        guiCamProjection[0, 2] = 0.0f;
        guiCamProjection[0, 3] = 0.0f;

        guiCamProjection[1, 0] = 0.0f;
        guiCamProjection[1, 1] = 2.0f / fHeight;
        guiCamProjection[1, 2] = 0.0f;
        guiCamProjection[1, 3] = 0.0f;	

        guiCamProjection[2, 0] = 0.0f;
        guiCamProjection[2, 1] = 0.0f;
        // The depth rows follow the standard OpenGL orthographic form for near 1 and far 20000.
        guiCamProjection[2, 2] = -2.0f / (zFar - zNear);
        guiCamProjection[2, 3] = -(zFar + zNear) / (zFar - zNear);

        guiCamProjection[3, 0] = 0.0f;
        guiCamProjection[3, 1] = 0.0f;
        guiCamProjection[3, 2] = 0.0f;
        guiCamProjection[3, 3] = 1.0f;

        guiCam.orthographic = true; //force orthographic
        guiCam.orthographicSize = 1.0f; //force this so that the gui-camera projection matrix makes sense.
        guiCam.nearClipPlane = zNear;
        guiCam.farClipPlane = zFar;

        if (bResetPosition)
        {
            // Centring the camera at (w/2, h/2) puts world (0,0) at the viewport's lower-left
            // pixel; at z -10000 the clip range covers world z from -9999 to 10000.
            guiCam.transform.position = new Vector3(fWidth * 0.5f, fHeight * 0.5f, -10000.0f);
        }

        guiCam.projectionMatrix = guiCamProjection;
		
		//Need to reset
		prevOrientation = DeviceOrientation.Portrait;
    }
	
	private void SetViewPortRect()
	{
		// Pixel values are divided by the screen size to get a normalized rect, e.g. 512 px on a
		// 1024-wide screen gives 0.5.
		Vector2 normalizedScale = _scale;
		
		if(_scaleSpace == Space.Pixel)
		{
			normalizedScale.x /= Screen.width;
			normalizedScale.y /= Screen.height;
		}
		
		Vector2 offset = AnchorOffset(normalizedScale);

		Vector2 normalizedPos = _position;
		if(_positionSpace == Space.Pixel)
		{
			normalizedPos.x /= Screen.width;
			normalizedPos.y /= Screen.height;
		}
		
		// The anchor offset moves the corner so the anchor point sits at the position, e.g.
		// MiddleCenter with x 0.5 and width 0.5 gives a rect x of 0.25.
		normalizedPos += offset;
		
		// All four fields are overwritten, so starting from pixelRect has no effect on the result.
		Rect r = guiCam.pixelRect;
		r.x = normalizedPos.x;
		r.y = normalizedPos.y;
		r.width = normalizedScale.x;
		r.height = normalizedScale.y;
		guiCam.rect = r;
	}
	
	private Vector2 AnchorOffset(Vector2 normalizedScale)
	{
		// Offsets are negative fractions of the size: Upper and Right shift by the full height or
		// width, Middle and Center by half, Lower and Left by nothing.
		Vector2 offset = MathLib.V2Zero;
		switch(_anchor)
		{
		case TextAnchor.UpperLeft:
			offset.x = 0;
			offset.y = normalizedScale.y * -1;
			break;
		case TextAnchor.UpperCenter:
			offset.x = normalizedScale.x * -0.5f;
			offset.y = normalizedScale.y * -1;
			break;
		case TextAnchor.UpperRight:
			offset.x = normalizedScale.x * -1;
			offset.y = normalizedScale.y * -1;
			break;
		case TextAnchor.MiddleLeft:
			offset.x = 0;
			offset.y = normalizedScale.y * -0.5f;
			break;
		case TextAnchor.MiddleCenter:
			offset.x = normalizedScale.x * -0.5f;
			offset.y = normalizedScale.y * -0.5f;
			break;
		case TextAnchor.MiddleRight:
			offset.x = normalizedScale.x * -1;
			offset.y = normalizedScale.y * -0.5f;
			break;
		case TextAnchor.LowerLeft:
			offset.x = 0;
			offset.y = 0;
			break;
		case TextAnchor.LowerCenter:
			offset.x = normalizedScale.x * -0.5f;
			offset.y = 0;
			break;
		case TextAnchor.LowerRight:
			offset.x = normalizedScale.x * -1;
			offset.y = 0;
			break;
		}
		return offset;
	}
	
	public float AspectRatio
	{
		get 
		{
			return fAspectRatio;
		}
	}
	
	public float PixelWidth
	{
		get
		{
			// Without a camera, the pixel size reads as 0.
			if(guiCam != null)
			{
				return guiCam.pixelWidth;
			}
			return 0;
		}
	}
	
	public float PixelHeight
	{
		get
		{
			if(guiCam != null)
			{
				return guiCam.pixelHeight;
			}
			return 0;
		}
	}
	
	public Vector2 PixelDimensions2
	{
		get
		{
			return new Vector2(PixelWidth, PixelHeight);
		}
	}
	
	public Vector3 PixelDimensions3
	{
		get
		{
			return new Vector3(PixelWidth, PixelHeight, 0);
		}
	}
	
	public Camera GUICamera
	{
		get
		{
			return guiCam;
		}
	}
	
	public Vector2 Position
	{
		set
		{
			_position = value;
		}
		get
		{
			return _position;
		}
	}
	
	public Vector2 Scale
	{
		set
		{
			_scale = value;
		}
		get
		{
			return _scale;
		}
	}
	
	void HandleMouseInput()
	{
		//if mouse button changed state, send events.
		int mouseDown = -1;
		int mouseButton = -1;
		int mouseUp = -1;
		
		// For each of down, held and up only one button is reported, the lowest-numbered, e.g.
		// left and right pressed together report 0.
		if(Input.GetMouseButtonDown(0)) { mouseDown = 0; }
		else if(Input.GetMouseButtonDown(1)) { mouseDown = 1; }
		else if(Input.GetMouseButtonDown(2)) { mouseDown = 2; }

		if(Input.GetMouseButton(0)) { mouseButton = 0; }
		else if(Input.GetMouseButton(1)) { mouseButton = 1; }
		else if(Input.GetMouseButton(2)) { mouseButton = 2; }
		
		if(Input.GetMouseButtonUp(0)) { mouseUp = 0; }
		else if(Input.GetMouseButtonUp(1)) { mouseUp = 1; }
		else if(Input.GetMouseButtonUp(2)) { mouseUp = 2; }
		
		Vector2 mousePos = Input.mousePosition;
				
		// Nothing is tested when no button is down, held or released this frame.
		if(mouseDown >= 0 || mouseButton >= 0 || mouseUp >= 0)
		{
			//Check if mouse is within this camera's bounds.
			if(mousePos.x >= guiCam.pixelRect.x)
			{
				if(mousePos.x <= guiCam.pixelRect.x+guiCam.pixelRect.width)
				{
					if(mousePos.y >= guiCam.pixelRect.y)
					{
						if(mousePos.y <= guiCam.pixelRect.y+guiCam.pixelRect.height)
						{
							//Inside bounds, check for objects
							Vector2 viewportPos;
							viewportPos.x = mousePos.x / Screen.width;
							viewportPos.y = mousePos.y / Screen.height;
							// Screen-normalised mouse is converted to this camera's viewport by
							// subtracting the camera rect's corner and dividing by its size.
							viewportPos -= new Vector2(guiCam.rect.x, guiCam.rect.y);
							
							//TLDR: Generate a ray using the pixel coordinates normalized and adjusted for the 
							//      normalized camera viewport dimensions.
							Vector3 viewportPoint = new Vector3(viewportPos.x / guiCam.rect.width, viewportPos.y / guiCam.rect.height, 0);
							
							Ray ray = GUICamera.ViewportPointToRay(viewportPoint);
                    		RaycastHit rayInfo;
                    		// Only the first hit under the GUI camera's culling mask receives the
                    		// messages; e.g. UIButton.OnMouseButtonDown starts a press from them.
                    		if (Physics.Raycast(ray, out rayInfo, Mathf.Infinity, GUICamera.cullingMask))
                    		{
								if(mouseDown >= 0)
								{
									rayInfo.transform.SendMessage("OnMouseButtonDown", mouseDown, SendMessageOptions.DontRequireReceiver);
								}
								
								if(mouseButton >= 0)
								{
									rayInfo.transform.SendMessage("OnMouseButton", mouseButton, SendMessageOptions.DontRequireReceiver);
								}
								
								if(mouseUp >= 0)
								{
									rayInfo.transform.SendMessage("OnMouseButtonUp", mouseUp, SendMessageOptions.DontRequireReceiver);
								}
                    		}
						}
					}
				}
			}
		}
	}
}
