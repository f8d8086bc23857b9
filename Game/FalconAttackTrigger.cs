/*
 * Trigger zone that feeds the falcon boss a repeating cycle of attacks while the active player is
 * inside. Entering, or staying while no attack is queued, hands the falcon the attack at the
 * cyclic index and advances the index. Leaving clears the queued attack and steps the index back,
 * so the attack just handed out is the one handed out again on return.
 */
using UnityEngine;

public class FalconAttackTrigger : InterObjectStay
{
	[SerializeField] public FalconCharacterControl falconElm;
    [SerializeField] public FalconCharacterControl.FalconElmAttack[] attacks;

    private int i = 0;

    protected override void Enter(InterObject inter)
    {
        var player = inter as InterPlayer;

        if (player != null && player == LevelManager.Instance.ActivePlayer) {
            Attack();
        }
    }

    protected override void Exit(InterObject inter)
    {
        var player = inter as InterPlayer;

        if (player != null && LevelManager.Instance != null && player == LevelManager.Instance.ActivePlayer)
        {
            falconElm.NextAttack = null;
            // Steps back one with wraparound: with 3 attacks and i at 0, (0 - 1 + 3) % 3 gives 2.
            i = (i - 1 + attacks.Length) % attacks.Length;
        }
    }

    protected override void Stay(InterObject inter)
    {
        var player = inter as InterPlayer;

        if (player != null && player == LevelManager.Instance.ActivePlayer && falconElm.NextAttack == null) {
            Attack();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        i = 0;
    }

    private void Attack()
    {
        falconElm.NextAttack = attacks[i];
        i = ++i % attacks.Length;
    }
}
