/*
 * Reads axes 1 and 2 of the joystick numbered by Index, which must be 1 to 4 or the lookup throws.
 */
using UnityEngine;

public class JoystickDriver : BaseInputDriver
{
	private const float DEFAULT_THRESHOLD = 0.25f;
	
	public override ControllerType Type
	{
		get { return ControllerType.Joystick; }
	}

	public override float Horizontal
	{
		get { return InputAxes.GetControllerAxis(Index, 1); }
	}

	public override float Vertical
	{
		get { return InputAxes.GetControllerAxis(Index, 2); }
	}
}
