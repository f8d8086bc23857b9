/*
 * Maps joystick and mouse axes to the axis names read through Unity's Input class, and those names
 * must match axes defined in the project's Input Manager. Each name array is indexed by its enum's
 * ordinal, with an empty entry 0 for None, so each array and its enum must keep the same order.
 * Controller lookups go either by enum value or by 1-based controller and axis numbers. The
 * numbers are range-checked and turned into the enum before the name is fetched.
 */
using UnityEngine;

public static class InputAxes
{ 
	public const int MAX_CONTROLLERS		= 4;
	public const int MAX_CONTROLLER_AXES	= 8;
	public const int MAX_MICE				= 4;
	public const int MAX_MICE_AXES			= 3;

	/// <summary>
	/// Full keeps the raw -1..1 range; ZeroToOne is rescaled to 0..1 by InputAxis.
	/// </summary>
	public enum Type
	{
		Invalid,
		Full,
		ZeroToOne
	}
	
	public enum ControllerAxis
	{
		None,
		Joystick1Axis1,
		Joystick1Axis2,
		Joystick1Axis3,
		Joystick1Axis4,
		Joystick1Axis5,
		Joystick1Axis6,
		Joystick1Axis7,
		Joystick1Axis8,
		Joystick2Axis1,
		Joystick2Axis2,
		Joystick2Axis3,
		Joystick2Axis4,
		Joystick2Axis5,
		Joystick2Axis6,
		Joystick2Axis7,
		Joystick2Axis8,
		Joystick3Axis1,
		Joystick3Axis2,
		Joystick3Axis3,
		Joystick3Axis4,
		Joystick3Axis5,
		Joystick3Axis6,
		Joystick3Axis7,
		Joystick3Axis8,
		Joystick4Axis1,
		Joystick4Axis2,
		Joystick4Axis3,
		Joystick4Axis4,
		Joystick4Axis5,
		Joystick4Axis6,
		Joystick4Axis7,
		Joystick4Axis8,
	};

	public enum MouseAxis
	{
		None,
		Mouse1X,
		Mouse1Y,
		Mouse1Wheel,
		Mouse2X,
		Mouse2Y,
		Mouse2Wheel,
		Mouse3X,
		Mouse3Y,
		Mouse3Wheel,
		Mouse4X,
		Mouse4Y,
		Mouse4Wheel
	}

	public static string[] MouseAxisNames = new string[]
	{
		string.Empty,
		"Mouse1X",
		"Mouse1Y",
		"Mouse1Wheel",
		"Mouse2X",
		"Mouse2Y",
		"Mouse2Wheel",
		"Mouse3X",
		"Mouse3Y",
		"Mouse3Wheel",
		"Mouse4X",
		"Mouse4Y",
		"Mouse4Wheel"
	};

	public static string[] ControllerAxisNames = new string[]
	{
		string.Empty,
		"Joystick1Axis1",
		"Joystick1Axis2",
		"Joystick1Axis3",
		"Joystick1Axis4",
		"Joystick1Axis5",
		"Joystick1Axis6",
		"Joystick1Axis7",
		"Joystick1Axis8",
		"Joystick2Axis1",
		"Joystick2Axis2",
		"Joystick2Axis3",
		"Joystick2Axis4",
		"Joystick2Axis5",
		"Joystick2Axis6",
		"Joystick2Axis7",
		"Joystick2Axis8",
		"Joystick3Axis1",
		"Joystick3Axis2",
		"Joystick3Axis3",
		"Joystick3Axis4",
		"Joystick3Axis5",
		"Joystick3Axis6",
		"Joystick3Axis7",
		"Joystick3Axis8",
		"Joystick4Axis1",
		"Joystick4Axis2",
		"Joystick4Axis3",
		"Joystick4Axis4",
		"Joystick4Axis5",
		"Joystick4Axis6",
		"Joystick4Axis7",
		"Joystick4Axis8"
	};

	/// <summary>
	/// Returns Unity's smoothed GetAxis value, not the raw reading.
	/// </summary>
	public static float GetControllerAxis(ControllerAxis axis)
	{
		return Input.GetAxis(GetControllerAxisName(axis));
	}

	public static float GetControllerAxis(int controllernum, int axisnum)
	{
		return Input.GetAxis(GetControllerAxisName(controllernum, axisnum));
	}

	public static string GetControllerAxisName(ControllerAxis axis)
	{
		return ControllerAxisNames[(int)axis];
	}

	public static string GetControllerAxisName(int controllernum, int axisnum)
	{
		return GetControllerAxisName(InternalGetControllerAxis(controllernum, axisnum));
	}

	private static ControllerAxis InternalGetControllerAxis(int controllernum, int axisnum)
	{
		// Controller numbers run from 1 to MAX_CONTROLLERS and axis numbers from 1 to
		// MAX_CONTROLLER_AXES; zero or anything outside throws ArgumentException.
		if (controllernum > MAX_CONTROLLERS || controllernum < 1)
		{
			throw new System.ArgumentException("Requested controller ("+controllernum+") out of range.", "controllernum");
		}
		if (axisnum > MAX_CONTROLLER_AXES || axisnum < 1)
		{
			throw new System.ArgumentException("Requested axis ("+axisnum+") out of range.", "axisnum");
		}

		// Skips eight axes for each earlier controller, then adds 1 for the None entry; controller
		// 2 axis 3 gives 8 + 2 + 1 = 11, which is Joystick2Axis3.
		int axis = (MAX_CONTROLLER_AXES * (controllernum-1)) + axisnum-1 + 1;
		ControllerAxis controllerAxis = (ControllerAxis)axis;
		return controllerAxis;
	}
};
