/// <summary>
/// MuseInput subclass that adds nothing beyond a parameterless constructor.
/// </summary>
public class WRAP_MuseInput : MuseInput {
    public WRAP_MuseInput() { }
}
