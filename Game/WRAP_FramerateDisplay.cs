/// <summary>
/// FramerateDisplay subclass with an empty public constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_FramerateDisplay : FramerateDisplay {
    public WRAP_FramerateDisplay() { }
}
