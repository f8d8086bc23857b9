using UnityEngine;

/// <summary>
/// A plain GUIText label placed in screen pixels.
/// </summary>
[RequireComponent(typeof(GUIText))]
public class HintLabel : MonoBehaviour
{
	public string text
	{
		get { return guiText.text; }
		set { guiText.text = value; }
	}

	public Color TextColor
	{
		set { guiText.material.color = value; }
	}

	public void SetText(string newText)
	{
		guiText.text = newText;
	}

	public string GetText()
	{
		return guiText.text;
	}

	/// <summary>
	/// Puts the text at a pixel position on the screen; callers hide it with a far-off one.
	/// </summary>
	public void SetPosition(Vector2 pixels)
	{
		transform.position = new Vector3(0f, 0f, transform.position.z);
		guiText.pixelOffset = pixels;
	}
}
