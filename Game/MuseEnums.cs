using System;

/// <summary>
/// Enum helpers.
/// </summary>
public static class MuseEnums
{
	/// <summary>
	/// The number of named values of the enum, e.g. to size an array indexed by it.
	/// </summary>
	public static int NumEnumElements<T>()
	{
		return Enum.GetValues(typeof(T)).Length;
	}
}
