/*
 * Serializable rule pairing a placement property and test with a boolean combination.
 */
using System;
using UnityEngine;

[Serializable]
public class PlacementRule
{
    PlacementProperty property;

    PlacementTest test;

    PlacementBoolean combination;

    public PlacementRule(){ }
}
