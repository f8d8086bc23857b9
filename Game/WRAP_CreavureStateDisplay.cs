/// <summary>
/// CreavureStateDisplay subclass whose Awake assigns the public manager field to the inherited
/// _manager before base Awake runs.
/// </summary>
public class WRAP_CreavureStateDisplay : CreavureStateDisplay {
	public WRAP_CreavureStateManager manager;
    public WRAP_CreavureStateDisplay() { }
	protected override void Awake () {
		_manager = manager;
		base.Awake();
	}
}
