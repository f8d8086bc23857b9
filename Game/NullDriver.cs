/*
 * Driver that reports no input: every button query returns false or zero, both axes are zero and
 * the cursor delta is zero. The Dir properties are overridden to return false directly, so the
 * threshold is never consulted. It inherits the base class's lack of an absolute cursor.
 */
using UnityEngine;

public class NullDriver : InputDriver
{
	public override ControllerType Type { get { return ControllerType.None; } }

	/// <summary>
	/// Uses the fixed text "NullDriver" in place of the Type name, followed by Index.
	/// </summary>
	public override string Specifier { get { return "NullDriver"+Index; } }

	public override bool DirRight { get { return false; } }
	
	public override bool DirLeft { get { return false; } }
	
	public override bool DirUp { get { return false; } }
	
	public override bool DirDown { get { return false; } }
	
	public override float Horizontal { get { return 0f; } }
	
	public override float Vertical { get { return 0f; } }
	
	public override bool GetButton(GameInput.Action actionName)
	{
		return false;
	}
		
	public override bool GetButtonDown(GameInput.Action actionName)
	{
		return false;
	}
	
	public override bool GetButtonDownFixed(GameInput.Action actionName)
	{
		return false;
	}

	public override int GetButtonDownFrame(GameInput.Action actionName)
	{
		return 0;
	}
	
	public override float GetButtonDownLength(GameInput.Action actionName)
	{
		return 0f;
	}

	public override bool GetDoubleClick(GameInput.Action action)
	{
		return false;
	}
	
	public override bool GetDoubleClickFixed(GameInput.Action action)
	{
		return false;
	}

	public override Vector2 CursorDelta { get { return MathLib.V2Zero; } }
}
