/*
 * Vine logic for a character that must never grab its own tail vine.
 */
using UnityEngine;

public class BiteyVineStrategy : VineLogicStrategy<BiteyCharacterControl> {
	protected BiteyVineStrategy () { }

	public static readonly BiteyVineStrategy Instance = new BiteyVineStrategy();

	protected override bool VineIsValid (BiteyCharacterControl context, InterVine vine)
	{
		return base.VineIsValid (context, vine) && vine.manager != context.tailVineManager;
	}
}
