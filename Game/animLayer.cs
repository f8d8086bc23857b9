/// <summary>
/// The animation layer a CreavureAnimation plays on; its value is the AnimationState layer.
/// </summary>
public enum animLayer
{
	Base = 0
}
