/// <summary>
/// SmoothMovingPlatform subclass with an empty public constructor and no other members.
/// </summary>
public class WRAP_SmoothMovingPlatform : SmoothMovingPlatform {
	public WRAP_SmoothMovingPlatform (  ) { }
}
