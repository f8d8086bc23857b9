/*
 * Serializable per-action counters, raised as each trout action strategy is entered.
 */
using UnityEngine;

[System.Serializable]
public class TroutActionAccumulators {
	public int lobRock;
    public int roar;
	public int throwRock;
	public int waterShoot;
}
