/// <summary>
/// SoundEffects subclass that adds only a public parameterless constructor.
/// </summary>
public class WRAP_SoundEffects : SoundEffects {
    public WRAP_SoundEffects() { }
}
