using UnityEngine;

/// <summary>
/// Base of the UI widgets: a quad seen by a UIRoot's GUI camera, where one world unit is one
/// pixel. Position and Scale are measured in the frame the widget is laid out in (its parent
/// widget, or else its root's screen), in parts of it or in pixels; the anchor says which point of
/// the widget sits at Position, with the same offsets as UIRoot's viewport rect. The mouse
/// messages UIRoot sends are passed up to the menu as OnMouseButton...Child(this).
/// </summary>
public class UIWidget : MonoBehaviour
{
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
	[SerializeField]
	protected PositionPolicy _positionPolicy;

	protected UIRoot myRoot;

	//Remember previous values
	protected TextAnchor prevAnchor;
	Vector2 prevPosition;
	Vector2 prevScale;
	Space prevPosSpace;
	Space prevScaleSpace;
	PositionPolicy prevPolicy;
	// What the last layout wrote into the transform, to notice the transform being moved instead.
	Vector3 laidPosition;
	Vector3 laidScale;
	Material shaderMaterial;
	Vector3 shaderSize;

	int myButtonDown = -1;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		if (!myRoot)
		{
			SendMessageUpwards("NeedRoot", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnEnable()
	{
		myButtonDown = -1;
	}

	/// <summary>
	/// An edit of position, scale, anchor, space or policy relays out the widget and its children;
	/// a moved or rescaled transform is read back into Position and Scale.
	/// </summary>
	public virtual void Update()
	{
		if (myButtonDown >= 0 && !Input.GetMouseButton(myButtonDown))
		{
			myButtonDown = -1;
		}
		if (!myRoot)
		{
			SendMessageUpwards("NeedRoot", this, SendMessageOptions.DontRequireReceiver);
			return;
		}
		if (prevAnchor != _anchor
			|| prevPosition != _position
			|| prevScale != _scale
			|| prevPosSpace != _positionSpace
			|| prevScaleSpace != _scaleSpace
			|| prevPolicy != _positionPolicy)
		{
			BroadcastMessage("OnLayoutChanged", myRoot);
		}
		else if (myTransform.localPosition != laidPosition || myTransform.localScale != laidScale)
		{
			SetPosAndScaleFromTransform();
		}
	}

	public virtual void OnLayoutChanged(UIRoot theRoot)
	{
		RememberValues(theRoot);
		if (myRoot)
		{
			UpdateScale(_scale, myRoot);
			UpdatePosition(_position, myRoot);
			SetShaderValues();
		}
	}

	protected virtual void RememberValues(UIRoot theRoot)
	{
		myRoot = theRoot;
		prevAnchor = _anchor;
		prevPosition = _position;
		prevScale = _scale;
		prevPosSpace = _positionSpace;
		prevScaleSpace = _scaleSpace;
		prevPolicy = _positionPolicy;
	}

	/// <summary>
	/// Sizes the transform so the widget covers scale (parts of its frame, or pixels).
	/// </summary>
	protected void UpdateScale(Vector2 scale, UIRoot theRoot)
	{
		Rect frame = Frame(theRoot);
		Vector2 size = scale;
		if (_scaleSpace != Space.Pixel)
		{
			size.x *= frame.width;
			size.y *= frame.height;
		}
		Vector3 parentScale = ParentScale();
		myTransform.localScale = new Vector3(size.x / parentScale.x, size.y / parentScale.y, myTransform.localScale.z);
		laidScale = myTransform.localScale;
	}

	/// <summary>
	/// Places the transform so the anchor point of the widget sits at position within its frame.
	/// Example: MiddleCenter at (0.5, 0.5) centres it; LowerLeft at (0, 0) puts its corner on the
	/// frame's.
	/// </summary>
	protected void UpdatePosition(Vector2 position, UIRoot theRoot)
	{
		Rect frame = Frame(theRoot);
		Vector2 size = Size();
		Vector2 corner = position;
		if (_positionSpace != Space.Pixel)
		{
			corner.x *= frame.width;
			corner.y *= frame.height;
		}
		Vector2 centre = new Vector2(frame.x, frame.y) + corner + AnchorOffset(size) + size * 0.5f;
		myTransform.position = new Vector3(centre.x, centre.y, myTransform.position.z);
		laidPosition = myTransform.localPosition;
	}

	/// <summary>
	/// The inverse of the layout: Position and Scale from where the transform now is.
	/// </summary>
	protected virtual void SetPosAndScaleFromTransform()
	{
		Rect frame = Frame(myRoot);
		Vector2 size = Size();
		Vector2 corner = (Vector2) myTransform.position - size * 0.5f - AnchorOffset(size) - new Vector2(frame.x, frame.y);
		_scale = size;
		_position = corner;
		if (_scaleSpace != Space.Pixel)
		{
			_scale = new Vector2(size.x / frame.width, size.y / frame.height);
		}
		if (_positionSpace != Space.Pixel)
		{
			_position = new Vector2(corner.x / frame.width, corner.y / frame.height);
		}
		prevPosition = _position;
		prevScale = _scale;
		laidPosition = myTransform.localPosition;
		laidScale = myTransform.localScale;
	}

	/// <summary>
	/// Gives the widget's material its size in pixels as _Dimensions, when it changed or when forced.
	/// </summary>
	public virtual void SetShaderValues(bool bForce = false)
	{
		Material material = ActiveMaterial;
		if (!material)
		{
			return;
		}
		Vector3 size = myTransform.lossyScale;
		if (bForce || material != shaderMaterial || size != shaderSize)
		{
			material.SetVector("_Dimensions", new Vector4(size.x, size.y, size.z, 1f));
			shaderMaterial = material;
			shaderSize = size;
		}
	}

	public virtual void OnMouseButtonDown(int iButton)
	{
		myButtonDown = iButton;
		SendMessageUpwards("OnMouseButtonDownChild", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnMouseButton(int iButton)
	{
		SendMessageUpwards("OnMouseButtonChild", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnMouseButtonUp(int iButton)
	{
		myButtonDown = -1;
		SendMessageUpwards("OnMouseButtonUpChild", this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The parent widget's rect when laid out in the parent, else the root's screen from the
	/// root's origin, in world units.
	/// </summary>
	Rect Frame(UIRoot theRoot)
	{
		Transform parent = myTransform.parent;
		UIWidget parentWidget = (_positionPolicy == PositionPolicy.InParent && parent != null) ? parent.GetComponent<UIWidget>() : null;
		if (parentWidget != null)
		{
			Vector3 centre = parent.position;
			Vector3 size = parent.lossyScale;
			return new Rect(centre.x - size.x * 0.5f, centre.y - size.y * 0.5f, size.x, size.y);
		}
		Vector3 origin = theRoot.transform.position;
		return new Rect(origin.x, origin.y, theRoot.PixelWidth, theRoot.PixelHeight);
	}

	Vector3 ParentScale()
	{
		return myTransform.parent != null ? myTransform.parent.lossyScale : Vector3.one;
	}

	Vector2 Size()
	{
		return myTransform.lossyScale;
	}

	/// <summary>
	/// From the anchor point to the lower left corner: left, centre, right take 0, -1/2, -1 of the
	/// width; lower, middle, upper 0, -1/2, -1 of the height.
	/// </summary>
	Vector2 AnchorOffset(Vector2 size)
	{
		int column = (int) _anchor % 3;
		int row = (int) _anchor / 3;
		return new Vector2(size.x * column * -0.5f, size.y * (2 - row) * -0.5f);
	}

	//------Public interface

	public Transform myTransform
	{
		get { return transform; }
	}

	public UIRoot Root
	{
		get { return myRoot; }
	}

	public Vector2 Position
	{
		get { return _position; }
		set { _position = value; }
	}

	public Vector2 Scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public TextAnchor Anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public Space positionSpace
	{
		get { return _positionSpace; }
		set { _positionSpace = value; }
	}

	public PositionPolicy positionPolicy
	{
		get { return _positionPolicy; }
		set { _positionPolicy = value; }
	}

	/// <summary>
	/// The material the widget draws with, its renderer's own copy; null without a renderer.
	/// </summary>
	public Material ActiveMaterial
	{
		get { return renderer != null ? renderer.material : null; }
		set { renderer.material = value; }
	}

	/// <summary>
	/// The mouse button pressing the widget, -1 when none.
	/// </summary>
	public int MyButtonDown
	{
		get { return myButtonDown; }
	}
}
