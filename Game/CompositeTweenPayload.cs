/**
 * CompositeTweenPayload.cs
 * 
 * Container for TweenPayloads, which calls them all as a single payload.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Container for TweenPayloads, which calls them all as a single payload.
 */
public class CompositeTweenPayload : TweenPayload
{
	// Payloads run together as one
	List<TweenPayload> payloads;
	
	// Constructors
	public CompositeTweenPayload() : this(0, false) {}
	public CompositeTweenPayload(float duration) : this(duration, false) {}
	public CompositeTweenPayload(float duration, bool pingPong) : this(new List<TweenPayload>(), duration, pingPong) {}
	public CompositeTweenPayload(IEnumerable<TweenPayload> payloads, float duration) : this(new List<TweenPayload>(payloads), duration, false) {}
	/// <summary>
	/// Enumerable overloads copy the items, so later changes to the source collection don't reach
	/// this composite.
	/// </summary>
	public CompositeTweenPayload(IEnumerable<TweenPayload> payloads, float duration, bool pingPong) : this(new List<TweenPayload>(payloads), duration, pingPong) {}
	protected CompositeTweenPayload(List<TweenPayload> payloads, float duration, bool pingPong) : base(duration, pingPong)
	{
		this.payloads = payloads;
	}
	
	// For use when adding a payload
	public void Add(TweenPayload payload)
	{
		// Duplicates are kept and each copy runs; Remove drops only the first match.
		payloads.Add(payload);
	}
	public void Remove(TweenPayload payload)
	{
		payloads.Remove(payload);
	}
	
	// For use with Start
	public override void Start(Tween t)
	{
		for(int i = 0, l = payloads.Count; i < l; i++)
		{
			payloads[i].Start(t);
		}
	}
	
	// For use at a specific position in the tween
	public override void Do(Tween t, float curve)
	{
		// Every child gets the same curve value; the count is read once, so payloads added
		// mid-pass wait for the next call.
		for(int i = 0, l = payloads.Count; i < l; i++)
		{
			payloads[i].Do(t, curve);
		}
	}
}
