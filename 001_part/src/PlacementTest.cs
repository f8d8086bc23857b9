using System;

/// <summary>
/// The test a PlacementRule applies to its property; no rule reads it yet.
/// </summary>
[Serializable]
public class PlacementTest
{
}
