/*
 * Base for per-player input sources, kept as ScriptableObject assets, that answer button queries
 * by GameInput.Action and report a two-axis direction and a cursor. The Dir properties turn
 * Horizontal and Vertical into booleans using strict per-axis thresholds, and the indexer is
 * shorthand for GetButton. MuseInput calls Initialize once at start, then Update each frame and
 * FixedUpdate each physics step.
 */
using UnityEngine;

public abstract class InputDriver : ScriptableObject
{
	[SerializeField] protected int controllerIndex;
	[SerializeField] protected Vector2 threshold;
	
	public virtual void Initialize()
	{
	}
	
	public virtual string Specifier
	{
		get { return Type.ToString() + Index.ToString(); }
	}

	public virtual bool DirRight
	{
		// Strictly greater: with threshold.x at 0.25, a Horizontal of 0.25 is not right but 0.26
		// is.
		get { return Horizontal > threshold.x; }
	}

	public virtual bool DirLeft
	{
		get { return Horizontal < -threshold.x; }
	}

	public virtual bool DirUp
	{
		get { return Vertical > threshold.y; }
	}

	public virtual bool DirDown
	{
		get { return Vertical < -threshold.y; }
	}

	public int Index
	{
		get { return controllerIndex; }
	}
    
	public abstract bool GetButton(GameInput.Action action);
    
	public abstract bool GetButtonDown(GameInput.Action action);
	
	public abstract bool GetButtonDownFixed(GameInput.Action action);
	public abstract int GetButtonDownFrame(GameInput.Action action);
	public abstract float GetButtonDownLength(GameInput.Action action);

	public abstract bool GetDoubleClick(GameInput.Action action);
	
	public abstract bool GetDoubleClickFixed(GameInput.Action action);
	
	public abstract float Horizontal { get; }
	
	public abstract float Vertical { get; }
	
	public abstract ControllerType Type { get; }

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public abstract Vector2 CursorDelta { get; }

	public virtual Vector2 CursorDeltaFixed { get { return CursorDelta; }}

	public virtual bool HasCursorAbsolute { get { return false; } }

	public virtual Vector2 CursorAbsolute { get { return MathLib.V2Zero; } }

	public bool this[GameInput.Action action]
	{
		get
		{
			return GetButton(action);
		}
	}
}
