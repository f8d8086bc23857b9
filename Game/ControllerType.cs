/// <summary>
/// The kind of device an input driver reads; with the driver's index it names the driver, e.g. "Joystick2".
/// </summary>
public enum ControllerType
{
	None,
	Keyboard,
	Joystick,
	TouchScreen,
	Composite
}
