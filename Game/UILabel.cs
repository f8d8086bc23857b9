/*
 * Draws a GUIText as a UI widget, with optional word wrap and its own copy of the font material.
 * Update polls for changes to font size or style, wrap settings, text and anchor. Any such change
 * broadcasts OnLayoutChanged, whose handler stores the new values, rebuilds the shown text,
 * resizes the widget to the text's screen rectangle and pushes a camera matrix to the material.
 * Without a root, the label asks its parents for one and does nothing else that frame.
 */
using UnityEngine;
using System;
using System.Text;

[RequireComponent(typeof(GUIText))]
[ExecuteInEditMode]
public class UILabel : UIWidget
{
	/// <summary>
	/// Only single spaces split words, so a run of spaces yields empty words.
	/// </summary>
	static private char[] SPLIT_TOKENS = new char[] { ' ' };
	
    [SerializeField]
    protected Shader TextShader;
	[SerializeField]
	protected bool _WordWrap;
	public bool isChinese;
	
	[SerializeField]
	protected Vector2 _wordwrapDimensions = MathLib.V2One;
	[SerializeField]
	protected Space _wordwrapSpace;
	[SerializeField]
	protected ScalePolicy _wordwrapPolicy;
	
	//Text data
	[SerializeField]
	private Color _color;
	private Font _prevFont;
	[SerializeField]
	private string _text;
	
	//Remember previous values for events
	bool prevWordWrap;
	Vector2 prevWordWrapDims;
	Space prevWordWrapSpace;
	ScalePolicy prevWordWrapPolicy;
	
	/// <summary>
	/// Per-label copy of the font material, hidden and not saved with the scene; it is recreated
	/// whenever the font changes.
	/// </summary>
	Material backingMaterial;
	
	int prevFontSize;
	FontStyle prevStyle;
	
    protected override void Awake()
    {
		prevFontSize = guiText.fontSize;
        base.Awake();
    }

    protected override void Start()
    {
		prevFontSize = guiText.fontSize;
        base.Start();
    }
	
	protected override void OnEnable()
	{
		prevFontSize = guiText.fontSize;
		base.OnEnable();
	}

    public override void Update()
    {
        if (!myRoot)
        {
            // UIRoot answers NeedRoot by sending OnLayoutChanged, with itself as argument,
            // straight back to this label.
            SendMessageUpwards("NeedRoot", this, SendMessageOptions.DontRequireReceiver);
            return;
        }
		
		UpdateMaterial();
		
		//Check for font size changed, redo wordwrap
		if(prevFontSize != guiText.fontSize || prevStyle != guiText.fontStyle)
		{
			prevFontSize = guiText.fontSize;
			prevStyle = guiText.fontStyle;
			// Font metrics changed, so the transform is resized to the new text rectangle before
			// the layout checks below.
			RescaleFromFontSize();
		}
		
        if ( prevWordWrap != _WordWrap
          || prevWordWrapDims != _wordwrapDimensions
          || prevWordWrapSpace != _wordwrapSpace
          || prevWordWrapPolicy != _wordwrapPolicy
          || _text != guiText.text
		  || prevAnchor != _anchor )
        {
            // The broadcast reaches OnLayoutChanged, which stores the wrap settings through
            // RememberValues; base.Update is skipped for that frame.
            if (myRoot)
            {
                BroadcastMessage("OnLayoutChanged", myRoot);
            }
        }
        else
        {
            base.Update();
        }
    }
	
	protected override void RememberValues(UIRoot theRoot)
	{
		base.RememberValues(theRoot);
		prevWordWrap = _WordWrap;
		prevWordWrapDims = _wordwrapDimensions;
		prevWordWrapSpace = _wordwrapSpace;
		prevWordWrapPolicy = _wordwrapPolicy;
	}
	
	public override void OnLayoutChanged(UIRoot theRoot)
	{
		RememberValues(theRoot);
		
		//Always force the font anchor to center
		if( guiText.anchor != TextAnchor.MiddleCenter)
		{
			guiText.anchor = TextAnchor.MiddleCenter;
		}
		if (_WordWrap)
		{
			DoWordWrap(theRoot); //will reset scale
		}
		else
		{
			bool bTextChanged = false;
			if(guiText.text != _text)
			{
				bTextChanged = true;
			}
			guiText.text = _text;
			if(bTextChanged)
			{
				RescaleFromFontSize();
			}
		}
	
		UpdateMaterial();
		if(myRoot)
		{
			UpdateScale(_scale, myRoot);
			UpdatePosition(_position, myRoot);
			SetShaderValues();
		}
	}
	
	private void DoWordWrap(UIRoot theRoot)
	{
		// A box in Pixel space is always treated as Absolute, overriding the serialized policy.
		if(_wordwrapSpace == Space.Pixel)
		{
			_wordwrapPolicy = ScalePolicy.Absolute;
		}
		
		Vector2 adjustedDimensions = _wordwrapDimensions;
		// Absolute sizes are scaled by the parent's world scale; Pixel sizes then become pixels,
		// e.g. (0.5, 0.2) on a 1024x768 root with parent scale 1 gives 512 x 153.6.
		if(_wordwrapPolicy == ScalePolicy.Absolute && myTransform.parent != null)
		{
			adjustedDimensions.x *= myTransform.parent.lossyScale.x;
			adjustedDimensions.y *= myTransform.parent.lossyScale.y;
		}
		
		if(_wordwrapSpace == Space.Pixel)
		{
			adjustedDimensions.x *= theRoot.PixelWidth;
			adjustedDimensions.y *= theRoot.PixelHeight;
		}
		
		string[] words = null;
		
		// Chinese text can break at any character and is joined without spaces; other text breaks
		// only at spaces.
		if(isChinese)
		{
			char[] characters = _text.ToCharArray();
			words = new string[characters.Length];
			for(int i = 0; i < characters.Length;i++)
			{
				words[i] = ""+characters[i];
			}
		}
		else
		{
			words = _text.Split(SPLIT_TOKENS);
		}

		StringBuilder line = new StringBuilder(_text.Length + words.Length);
		
		guiText.text = string.Empty;

		for (int i = 0, length = words.Length; i < length; ++i) 
		{
			bool isLastWord = i == length-1;
			string word = words[i];
			line.Append(word);
			
			if(!isLastWord)
			{
				if(!isChinese)
				{
					line.Append(" ");
				}
			}
			
			guiText.text = line.ToString();
			
			// Only the width is checked; the height of the box plays no part in wrapping.
			if (guiText.GetScreenRect().width > adjustedDimensions.x) 
			{
				// Removes the word just added plus its trailing space and puts it back after a
				// newline, e.g. line "hello world " (12 chars) and word "world" remove 6 chars
				// from index 6, giving "hello \nworld "; a first word that is already too wide
				// ends up after a leading newline.
				int characterCount = (isLastWord || isChinese) ? word.Length : (word.Length + 1);
				int charsToRemove = guiText.text.Length - characterCount;
			
				line.Remove(charsToRemove, characterCount );
				line.Append("\n");
				line.Append(word);
				if(!isLastWord)
				{
					if(!isChinese)
					{
						line.Append(" ");
					}
				}
			
				guiText.text = line.ToString();
			}
		}
		
		_scale.x = guiText.GetScreenRect().width;
		_scale.y = guiText.GetScreenRect().height;
	}
	
	private void UpdateMaterial()
	{
		//GUI Text rendering requires a non-shared material
		if(backingMaterial == null || _prevFont != guiText.font)
		{
			if(backingMaterial != null)
			{
				DestroyImmediate(backingMaterial);
			}
			
			backingMaterial = new Material(guiText.font.material);
			backingMaterial.hideFlags = HideFlags.HideAndDontSave;
            guiText.material = backingMaterial;
            _prevFont = guiText.font;
            if (TextShader != null)
            {
                backingMaterial.shader = TextShader;
            }
            // The new material needs fresh shader values, hence a full relayout; on re-entry the
            // material exists and the font matches, so this branch does not run again.
            if (myRoot)
            {
                BroadcastMessage("OnLayoutChanged", myRoot);
            }
		}

        if (_color != backingMaterial.color)
        {
            backingMaterial.color = _color;
            SetShaderValues();
        }
	}
	
	protected override void SetPosAndScaleFromTransform()
	{
		base.SetPosAndScaleFromTransform();
		SetShaderValues();
	}	
	
	//------Public interface
	
	public string Text
	{
		get
		{
			return _text;
		}
		set
		{
			// Setting Text only stores it; Update then sees it differ from the shown text and
			// triggers the relayout.
			_text = value;
		}
	}
	
	public Color TextColor
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
		}
	}

    public void RescaleFromFontSize()
	{
		Rect r = guiText.GetScreenRect();
		Vector2 newScale;
		
		newScale.x = r.width;
		newScale.y = r.height;
		
		// The screen-rectangle size is divided by the parent's world scale so the world size
		// matches the text, unless the parent is the root itself; this needs both a parent and a
		// root.
		if(myTransform.parent != myRoot.transform)
		{
			newScale.x /= myTransform.parent.lossyScale.x;
			newScale.y /= myTransform.parent.lossyScale.y;
		}
		
		myTransform.localScale = new Vector3(
			newScale.x, 
			newScale.y, 
			myTransform.localScale.z);
		
		SetPosAndScaleFromTransform();
	}

    public override void SetShaderValues(bool bForce = false)
	{
		// Chains local to world, world to GUI camera space (inverse of the camera transform) and
		// camera to clip space, and passes the result to the shader as _Rotation.
		Matrix4x4 worldToScreen = myTransform.localToWorldMatrix;

		Matrix4x4 guiWorldToClip = myRoot.GUICamera.transform.localToWorldMatrix;

		guiWorldToClip = guiWorldToClip.inverse;

		Matrix4x4 guiScreenToClip = myRoot.GUICamera.projectionMatrix;
		guiWorldToClip = guiScreenToClip * guiWorldToClip;
		
		worldToScreen = guiWorldToClip * worldToScreen;

		guiText.material.SetMatrix("_Rotation", worldToScreen);
		
		Vector4 localDimensions;
		Rect r = guiText.GetScreenRect();

		localDimensions.x = r.width;
		localDimensions.y = r.height;
		localDimensions.z = myTransform.lossyScale.z;
		localDimensions.w = 1.0f;
		
		guiText.material.SetVector("_Dimensions", localDimensions);
        guiText.material.color = _color;
	}
}
