/// <summary>
/// WindDisplay subclass with an empty public constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_WindDisplay : WindDisplay {
    public WRAP_WindDisplay() { }
}
