using UnityEngine;

/// <summary>
/// A GUI texture and the pixel inset it started from.
/// </summary>
[System.Serializable]
public class TextureContainer
{
	public GUITexture texture;
	public Rect initialRect;
}
