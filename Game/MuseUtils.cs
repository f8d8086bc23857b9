using UnityEngine;

/// <summary>
/// Rendering helpers.
/// </summary>
public static class MuseUtils
{
	/// <summary>
	/// Draws the material over the whole screen.
	/// </summary>
	public static void Blit(Material material)
	{
		Graphics.Blit(null, null, material);
	}
}
