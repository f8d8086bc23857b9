/*
 * A serializable pair of a spawn transform and a starting force, editable in the inspector.
 */
using System;
using UnityEngine;
[Serializable]
public class SpikeDescription
{
	public Transform spikeOrigin;

	public Vector3 initialForce;
}
