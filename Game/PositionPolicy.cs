/// <summary>
/// What a widget is laid out against: its parent widget when it has one (InParent), or always
/// its UIRoot's screen (InRoot).
/// </summary>
public enum PositionPolicy
{
	InParent,
	InRoot
}
