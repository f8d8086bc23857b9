using UnityEngine;

/// <summary>
/// An asset bundle: its assets by name once loaded.
/// </summary>
public interface IMuseBundle
{
	bool Loaded { get; }
	bool Loading { get; }
	Object GetObject(string name);
}
