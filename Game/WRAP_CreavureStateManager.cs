/// <summary>
/// CreavureStateManager subclass whose Awake copies the public States array and DefaultCondition
/// into the inherited fields, then calls base Awake.
/// </summary>
public class WRAP_CreavureStateManager : CreavureStateManager {
    public WRAP_CreavureState[] States;
    public WRAP_CreavureCondition DefaultCondition;
    public WRAP_CreavureStateManager() { }
    protected override void Awake() {
        _states = States;
        _defaultCondition = DefaultCondition;
        base.Awake();
    }
}
