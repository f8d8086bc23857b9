/*
 * Fixed opaque colours, built once as readonly fields and shared by every script.
 */
using UnityEngine;

/// <summary>
/// Named colours.
/// </summary>
public static class MuseColor
{
	public static readonly Color black = new Color(0f, 0f, 0f, 1f);
	public static readonly Color white = new Color(1f, 1f, 1f, 1f);
	public static readonly Color blue = new Color(0f, 0f, 1f, 1f);
}
