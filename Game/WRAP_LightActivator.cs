/// <summary>
/// LightActivator subclass with no members beyond an empty constructor.
/// </summary>
public class WRAP_LightActivator : LightActivator {
	public WRAP_LightActivator (  ) { }
}
