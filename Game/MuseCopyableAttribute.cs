using System;

/// <summary>
/// Marks a behaviour whose settings may be copied from one object to another.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class MuseCopyableAttribute : Attribute
{
}
