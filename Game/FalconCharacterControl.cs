/*
 * Falcon boss controller that holds inspector references for its lightning, wind, minion and sound
 * effects. It exposes the parameters of the attack under way and maps each attack type to a shared
 * logic strategy singleton. It also tracks living minions in a set, and returns the falcon to its
 * initial logic once that set is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class FalconCharacterControl : BossCharacterControl
{
	[SerializeField] public LightningBurst lightning;
	public ChainLightningManager lightningCharge;
	[SerializeField] public ParticleEmitter preLightning;
    	
	[SerializeField] public GustingParticles windGust;
	[SerializeField] public float HurricaneForce = 10f;
    [SerializeField] public MinionBirdControl[] minions;
	public bool announced;
	
	[SerializeField] public AudioSource caw;
	[SerializeField] public AudioSource hurricane;
	[SerializeField] public AudioSource zap;
	[SerializeField] public AudioSource summon;

    public FalconElmAttack NextAttack { get; set; }
    public float Delay { get; set; }
    public float Argument { get; set; }
    public float WindDirection { get; set; }
    public Vector2 ThrowPower { get; set; }
    public Vector3 TargetPosition { get; set; }
    
    public enum AttackType
    { 
        None,
        SummonMinions,
        HurricaneSmash,
        LightningStrike
    }

    /// <summary>
    /// Serializable so arrays of it can be edited in the inspector, as the falcon attack trigger
    /// does.
    /// </summary>
    [System.Serializable]
    public class FalconElmAttack
    {
        public AttackType type;
        public float delay;
        public float argument;
    }

    public override ILogicStrategy initialLogic { get { return FalconIdleStrategy.Instance; } }
    private HashSet<MinionBirdControl> activeMinions;

    public ILogicStrategy GetAttack(AttackType type)
    {
        switch (type)
        {
            case AttackType.SummonMinions:
                return MinionStrategy.Instance;
            case AttackType.HurricaneSmash:
                return HurricaneSmashStrategy.Instance;
            case AttackType.LightningStrike:
                return LightningStrategy.Instance;
            case AttackType.None:
            default:
                return FalconIdleStrategy.Instance;
        } 
    }

    /// <summary>
    /// Returns false if the minion was already registered, since HashSet.Add ignores duplicates.
    /// </summary>
    public bool EnableMinion(MinionBirdControl minion)
    {
        return activeMinions.Add(minion);
    }

    /// <summary>
    /// Removing an unregistered minion does nothing to the set, but the reset to initial logic
    /// still happens on any call that finds the set empty.
    /// </summary>
    public void DisableMinion(MinionBirdControl minion)
    {
        activeMinions.Remove(minion);
        if (AllMinionsDefeated)
            logicStrategy = initialLogic;
    }

    public bool AllMinionsDefeated
    {
        get { return activeMinions.Count == 0; }
    }

    protected override void Awake()
    {
        base.Awake();
        activeMinions = new HashSet<MinionBirdControl>();
    }
}
