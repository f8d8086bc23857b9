using System;

/// <summary>
/// The property a PlacementRule looks at; no rule reads it yet.
/// </summary>
[Serializable]
public class PlacementProperty
{
}
