/*
 * A hit box that forwards player attacks to its NPC controller, filtered by the attacking
 * creavure. Only InterAttack objects are considered. The attack is forwarded only if it passes the
 * optional single-creavure restriction and the per-creavure flags in effectData. Exits are
 * ignored.
 */
using UnityEngine;

public class InterHitBox : InterObject
{
    [SerializeField]
    protected NuevoCharacterControl controller;

    [SerializeField]
    protected bool onlyRespondsToOneCreavure;

    [SerializeField]
    protected Creavure respondsToCreavure = Creavure.Zappy;

    [SerializeField]
    public AttackEffectsData effectData = new AttackEffectsData();

    protected override void Enter( InterObject inter )
	{
        InterAttack attack = inter as InterAttack;
		if(attack != null)
		{
            // For example, with onlyRespondsToOneCreavure set and respondsToCreavure left at
            // Zappy, only Zappy attacks get past this check. They are then still subject to
            // affectedByZappy.
            if (!onlyRespondsToOneCreavure || respondsToCreavure == attack.player.CurrentCreavure)
            {
                if (effectData.IsEffectedBy(attack.player.CurrentCreavure))
                {
                    (controller as INPCControl).WasAttacked(attack);
                }
            }
		}
	}

	protected override void Exit( InterObject inter )
	{
	}

    /// <summary>
    /// These per-creavure switches all default to true.
    /// </summary>
    [System.Serializable]
    public class AttackEffectsData
    {
        public bool affectedByBitey = true;
        public bool affectedByPokey = true;
        public bool affectedByZappy = true;
        public bool affectedByRolly = true;
        public bool affectedByGlidey = true;

        public bool IsEffectedBy(Creavure creavure)
        {
            switch (creavure)
            {
                case Creavure.Bitey:
                    return affectedByBitey;
                case Creavure.Pokey:
                    return affectedByPokey;
                case Creavure.Zappy:
                    return affectedByZappy;
                case Creavure.Rolly:
                    return affectedByRolly;
                case Creavure.Glidey:
                    return affectedByGlidey;
                default:
                    // A creavure with no flag here is never affected.
                    return false;
            }
        }
    }
}
