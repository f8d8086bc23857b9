using UnityEngine;

/// <summary>
/// Sets the target's active state on completion, reset and failure alike. It does not set the
/// opposite state for reset.
/// </summary>
public class GameObjectActivationResponder : SwitchResponder {
    public GameObject target;
    public bool targetActiveState = true;
    public bool recursiveActivation = true;
    protected override void DoCompletionResponse(SwitchMaster master) {
        Evaluate();        
    }
    
    protected override void DoResetResponse(SwitchMaster master) {
        Evaluate();       
    }
    
    protected override void DoSwitchFailedResponse(Switch s) {
        Evaluate();
    }
    
    private void Evaluate() {
        if (recursiveActivation) {
            // Recursive mode sets every child too. Otherwise only the target's own flag changes.
            target.SetActiveRecursively(targetActiveState);
        } else {
            target.active = targetActiveState;
        }
    }
}
