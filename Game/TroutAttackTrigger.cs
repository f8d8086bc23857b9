/*
 * Trigger zone that hands the trout boss this zone's weighted attack list. When a player enters,
 * it sets the list and target mode, draws an attack and applies it. While the active player stays,
 * it reapplies the cached pick, and on exit it sets the next action to idle.
 */
using UnityEngine;

public class TroutAttackTrigger : InterObjectStay
{
	[SerializeField] public TroutCharacterControl trout;
	[SerializeField] public bool useOffsetAsTarget;
    public AttackDescriptor[] attacks;

	[System.Serializable]
	public class AttackDescriptor
	{
		public TroutCharacterControl.AttackType attack;
		public float probability;
		public Vector3 offset;
	}

    protected override void Enter(InterObject inter)
    {
		var player = inter as InterPlayer;
		if (player != null) {
			MuseLog.Log(player.CurrentCreavure + " entered trout attack zone");
            trout.attacks = attacks;
            trout.fixedTarget = useOffsetAsTarget;
            trout.PickAttack();
			trout.SetAction();
		}
	}
	
	protected override void Exit(InterObject inter)
	{
		var player = inter as InterPlayer;
        if (player != null) {
            trout.NextAction = trout.GetAttack(TroutCharacterControl.AttackType.None);
		}
	}

    protected override void Stay(InterObject inter)
    {
		var player = inter as InterPlayer;

		if (player != null && LevelManager.Instance.ActivePlayer == player)
        {
            trout.attacks = attacks;
			trout.SetAction();
    	}
    }
}
