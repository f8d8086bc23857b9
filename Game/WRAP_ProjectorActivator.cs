/// <summary>
/// ProjectorActivator subclass that adds nothing beyond an empty constructor.
/// </summary>
public class WRAP_ProjectorActivator : ProjectorActivator {
    public WRAP_ProjectorActivator() { }
}
