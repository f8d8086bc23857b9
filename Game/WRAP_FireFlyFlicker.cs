/// <summary>
/// FireFlyFlicker subclass with only a public parameterless constructor.
/// </summary>
public class WRAP_FireFlyFlicker : FireFlyFlicker {
	public WRAP_FireFlyFlicker (  ) { }
}
