/// <summary>
/// CreavureAnimation subclass with an empty public constructor and nothing else.
/// </summary>
public class WRAP_CreavureAnimation : CreavureAnimation {
    public WRAP_CreavureAnimation() {}
}
