/*
 * Turns overlaps with interactive objects into switch hits. In attack mode, only an attack made
 * while the player is on Zappy activates the switch. In the other mode, a player entering
 * activates it and masks the other player, and leaving unmasks that player. In both modes, leaving
 * calls PlayerLeft, which can start the switch's timeout.
 */
using UnityEngine;

public class InterSwitch : InterObject {
    [SerializeField]
    protected Switch switcher;

    [SerializeField]
    protected bool respondOnAttack;

    protected override void Enter(InterObject inter) {
        if (respondOnAttack) {
            InterAttack attack = inter as InterAttack;
            if (attack != null && attack.player.CurrentCreavure == Creavure.Zappy) {
                switcher.Activate();
            }
        } else {
            InterPlayer player = inter as InterPlayer;
            if (player != null) {
                InterPlayer o = LevelManager.Instance.GetOtherPlayer(player);
                if (o != null) {
                    Mask(o);
                }
                switcher.Activate();
            }
        }
    }

    protected override void Exit(InterObject inter) {
        if (respondOnAttack) {
            InterAttack attack = inter as InterAttack;
            if (attack != null) {
                // Any attack that leaves counts here, whichever creavure made it.
                switcher.PlayerLeft();
            }
        } else {
            InterPlayer player = inter as InterPlayer;
            if (player != null) {
                InterPlayer o = LevelManager.Instance.GetOtherPlayer(player);
                if (o != null) {
                    Unmask(o);
                }
                switcher.PlayerLeft();
            }
        }

    }

    protected override void CollectDependencies() {
        base.CollectDependencies();
        if (switcher == null) {
            // Falls back to a Switch on the same object when none is assigned.
            switcher = MuseGetComponent<Switch>();
        }
    }

    public Switch Switcher {
        get { return switcher; }
        set { switcher = value; }
    }
}
