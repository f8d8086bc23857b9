using UnityEngine;

/// <summary>
/// Sets the target's active state on completion, and the opposite state on reset and failure.
/// </summary>
public class GameObjectActivationResponder : SwitchResponder {
    public GameObject target;
    public bool targetActiveState = true;
    public bool recursiveActivation = true;
    protected override void DoCompletionResponse(SwitchMaster master) {
        Evaluate(targetActiveState);        
    }
    
    protected override void DoResetResponse(SwitchMaster master) {
        Evaluate(!targetActiveState);       
    }
    
    protected override void DoSwitchFailedResponse(Switch s) {
        Evaluate(!targetActiveState);
    }
    
    private void Evaluate(bool state) {
        if (recursiveActivation) {
            // Recursive mode sets every child too. Otherwise only the target's own flag changes.
            target.SetActiveRecursively(state);
        } else {
            target.active = state;
        }
    }
}
