/**
 * TweenPayload.cs
 * 
 * Superclass and container class for payload data which performs the actual work of the Tween.
 */
using UnityEngine;

/**
 * Superclass payload data which performs the actual work of the Tween.
 */
public abstract class TweenPayload
{
	public float duration;
	public bool pingPong;
	
	public TweenPayload() : this(0, false) {}
	public TweenPayload(float duration) : this(duration, false) {}
	/// <summary>
	/// Fields stay public and editable after construction; the parameterless overload gives zero
	/// duration without ping-pong.
	/// </summary>
	public TweenPayload(float duration, bool pingPong)
	{
		this.pingPong = pingPong;
		this.duration = duration;
	}
	
	// Setup
	public abstract void Start(Tween t);
	
	// Payload
	public abstract void Do(Tween t, float curve);
}
