/*
 * Serializable probability values for the four trout actions, each defaulting to 0.25, for a sum
 * of 1.
 */
using UnityEngine;

[System.Serializable]
public class TroutActionProbabilities {
    public float lobProbability = 0.25f;
    public float roarProbability = 0.25f;
    public float throwProbability = 0.25f;
    public float waterShootProbability = 0.25f;
}
