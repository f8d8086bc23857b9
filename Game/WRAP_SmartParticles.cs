/// <summary>
/// SmartParticles subclass that adds nothing beyond a parameterless constructor.
/// </summary>
public class WRAP_SmartParticles : SmartParticles {
	public WRAP_SmartParticles (  ) { }
}
