/// <summary>
/// OffscreenParticles subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_OffscreenParticles : OffscreenParticles {
    public WRAP_OffscreenParticles() { }
}
