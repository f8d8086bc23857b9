using System;

/// <summary>
/// How a PlacementRule combines with the others; no rule reads it yet.
/// </summary>
[Serializable]
public class PlacementBoolean
{
}
