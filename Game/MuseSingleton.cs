using UnityEngine;

/// <summary>
/// abstract esque pattern
/// </summary>
public abstract class MuseSingleton<ThisT> where ThisT : class, new()
{
    /// <summary>
    /// Built once when the type is first used; the new() constraint means ThisT must still expose a
    /// public parameterless constructor.
    /// </summary>
    public static readonly ThisT Instance = new ThisT();

	protected MuseSingleton()
	{
		
	}
}
