/// <summary>
/// Concrete AmbientParticles subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_AmbientParticles : AmbientParticles {
    public WRAP_AmbientParticles() { }
}
