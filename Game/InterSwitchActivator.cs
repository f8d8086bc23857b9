/*
 * Sets the Activated flag of each InterSwitch it touches directly. This skips SwitchMaster's hit
 * handling, counting and messages.
 */
using UnityEngine;

public class InterSwitchActivator : InterSwitch {

    public InterSwitchActivator() {
    }

    private void Start() {
    }

    private void Update() {
    }

    protected override void Enter(InterObject inter) {
        InterSwitch other = inter as InterSwitch;
        if (other != null) {
            other.Switcher.Activated = true;
        }
    }
}
