/*
 * Trout boss controller that holds the spawn points, sounds, throw settings and counters used by
 * its attack strategies, and maps attack types to shared strategy singletons. An attack trigger
 * supplies a weighted list; PickAttack draws one into a cache, and SetAction publishes that pick
 * as NextAction and attackOffset.
 */
using UnityEngine;

public class TroutCharacterControl : BossCharacterControl
{
    public Transform rightHandSpawnPoint;
    public Transform leftHandSpawnPoint;

    private bool finished;

    [SerializeField] public AudioSource roar;
    [SerializeField] public AudioSource cry;
    [SerializeField] public AudioSource grab;
    [SerializeField] public AudioSource rockThrow;
    [SerializeField] public AudioSource drink;
    [SerializeField] public AudioSource spit;
    
    public enum AttackType
    {
        None,
        RockLob,
        RockThrow,
        WaterSpit
    }

   	public TroutActionProbabilities actionProbabilities = new TroutActionProbabilities();
    public TroutActionAccumulators numTimesPerformed { get; set; }
	
    //Rock Attacks
    public int rockLobCount = 4;                   //How many rocks are to be tossed
	public ThrowDescription lobProperties = new ThrowDescription();
    public ThrowDescription throwProperties = new ThrowDescription();
	
	public GameObject activeProjectile { get; set; }
    public int currentWaterShotCount { get; set; }
	public int currentRockLobCount { get; set; }
	/// <summary>
	/// Result of the last PickAttack, held here until SetAction publishes it.
	/// </summary>
	private Vector3 cachedOffset;
	private ILogicStrategy cachedAction;

	//WaterSpitting
    public int waterShotCount = 6;                  //How many waterCannonAttacks before default animation
    public ThrowDescription waterProjectile = new ThrowDescription();

    public override ILogicStrategy initialLogic { get { return TroutIdleStrategy.Instance; } }

	public bool BossFinished { get { return finished; } set { finished = value; } }

    public ILogicStrategy NextAction { get; set; }
    public Vector3 attackOffset { get; set; }
    
    public TroutAttackTrigger.AttackDescriptor[] attacks { get; set; }
    public bool fixedTarget { get; set; }

    protected override void Awake()
    {
        base.Awake();
        numTimesPerformed = new TroutActionAccumulators();
    }
    
	public ILogicStrategy GetAttack(AttackType type)
    {
		switch (type)
		{
			case AttackType.RockLob:
				return RockLobStrategy.Instance;
			case AttackType.RockThrow:
				return RockThrowStrategy.Instance;
			case AttackType.WaterSpit:
				return WaterCannonStrategy.Instance;
			case AttackType.None:
			default:
				return TroutIdleStrategy.Instance;
		}
    }
    
	/// <summary>
	/// Whenever NextAction or attackOffset differs from the cached pick, both are overwritten. An
	/// action set elsewhere, such as idle on trigger exit, is therefore replaced on the next call.
	/// </summary>
	public void SetAction()
	{
		if (attackOffset != cachedOffset || NextAction != cachedAction)
        {
	        attackOffset = cachedOffset;
            NextAction = cachedAction;
		}
    }

    /// <summary>
    /// Walks the list, adding probabilities until the running sum reaches a random value in [0, 1].
    /// With weights 0.3 and 0.5 and a draw of 0.6, the sums are 0.3 then 0.8, so the second attack
    /// wins; a draw of 0.9 exceeds the 0.8 total, which picks idle with a zero offset.
    /// </summary>
    public void PickAttack()
    {
		var rand = Random.value;
        var total = 0f;
        foreach (var a in attacks)
        {
            total += a.probability;
			if (total >= rand) {
				cachedOffset = a.offset;
                cachedAction = GetAttack(a.attack);
				break;
			}
        }

		if (total < rand)
		{
            cachedOffset = Vector3.zero;
            cachedAction = GetAttack(AttackType.None);
        }
    }
}
