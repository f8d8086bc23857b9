/*
 * Abstract component contract for attack effects that start, stop, and add or remove InterObject
 * targets.
 */
using UnityEngine;

public abstract class AttackEffect : MonoBehaviour {
	public abstract void StartEffects();
	public abstract void StopEffects();
	public abstract void AddTarget(InterObject target);
	public abstract void RemoveTarget(InterObject target);
}
