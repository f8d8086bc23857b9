/// <summary>
/// VineManager subclass whose Awake assigns the public vines array to the inherited Vines before
/// base Awake runs.
/// </summary>
public class WRAP_VineManager : VineManager {
    public WRAP_InterVine[] vines;
    public WRAP_VineManager() { }
    protected override void Awake() {
        Vines = vines;
        base.Awake();
    }
}
