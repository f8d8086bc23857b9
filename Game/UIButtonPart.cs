/*
 * Keeps a button's look in step with its ButtonState. Setting state stores the value and, for that
 * state, either swaps in the state's whole material or, when none is assigned, puts the state's
 * texture on the current material. The label then gets the state's text color and is told to lay
 * itself out again against the root. OnEnable resets the button to Normal and pushes shader values
 * with the force flag set.
 */
using UnityEngine;

public class UIButtonPart : UIWidget {

	[SerializeField]
	protected Material normalMaterial;
	[SerializeField]
	protected Material rolloverMaterial;
	[SerializeField]
	protected Material pressMaterial;
	[SerializeField]
	protected Material disableMaterial;
	[SerializeField]
	protected Texture normalTexture;
	[SerializeField]
	protected Texture rolloverTexture;
	[SerializeField]
	protected Texture pressTexture;
	[SerializeField]
	protected Texture disableTexture;
	[SerializeField]
	protected Color normalTextColor;
	[SerializeField]
	protected Color rolloverTextColor;
	[SerializeField]
	protected Color pressTextColor;
	[SerializeField]
	protected Color disableTextColor;
	
	public UILabel buttonText;

	/// <summary>
	/// Backing field for state; subclasses read it after the base setter has run.
	/// </summary>
	protected ButtonState btnState;
	
	public virtual ButtonState state
	{
		get
		{
			return btnState;
		}
		set
		{
			btnState = value;
			
			switch(btnState)
			{
			case ButtonState.Normal:
				// A material slot wins over the texture slot; with neither set, the current
				// material is left untouched.
				if (normalMaterial != null)
				{
					ActiveMaterial = normalMaterial;
				}
				else if(ActiveMaterial != null && normalTexture != null)
				{
					ActiveMaterial.mainTexture = normalTexture;
				}
				
				if(buttonText != null)
				{
					buttonText.TextColor = normalTextColor;
					if(Root != null)
					{
						// The layout message makes the label run its OnLayoutChanged, which copies
						// the new text color onto its own material.
						buttonText.BroadcastMessage("OnLayoutChanged", Root, SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
			case ButtonState.Rollover:
				if(rolloverMaterial != null)
				{
					ActiveMaterial = rolloverMaterial;
				}
				else if(renderer.material != null && rolloverTexture != null)
				{
					ActiveMaterial.mainTexture = rolloverTexture;
				}
				
				if(buttonText != null)
				{
					buttonText.TextColor = rolloverTextColor;
					if(Root != null)
					{
						buttonText.BroadcastMessage("OnLayoutChanged", Root, SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
			case ButtonState.Press:
				if(pressMaterial != null)
				{
					ActiveMaterial = pressMaterial;
				}
				else if(renderer.material != null && pressTexture != null)
				{
					ActiveMaterial.mainTexture = pressTexture;
				}
				
				if(buttonText != null)
				{
					buttonText.TextColor = pressTextColor;
					if(Root != null)
					{
						buttonText.BroadcastMessage("OnLayoutChanged", Root, SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
			case ButtonState.Disable:
				if(disableMaterial != null)
				{
					ActiveMaterial = disableMaterial;
				}
				else if(renderer.material != null && disableTexture != null)
				{
					ActiveMaterial.mainTexture = disableTexture;
				}
				
				if(buttonText != null)
				{
					buttonText.TextColor = disableTextColor;
					if(Root != null)
					{
						buttonText.BroadcastMessage("OnLayoutChanged", Root, SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
			}
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Going through the setter also resets the text color; the normal material is then applied
		// once more directly.
		state = ButtonState.Normal;
		
		if(normalMaterial != null)
		{
			ActiveMaterial = normalMaterial;
		}
		else if(ActiveMaterial != null && normalTexture != null)
		{
			ActiveMaterial.mainTexture = normalTexture;
		}
		
		SetShaderValues(true);
	}
}
