/*
 * Stationary sentry NPC that idles in place, starts in the sentry scan strategy, and holds tunable
 * fields plus per-instance scan state for that strategy.
 */
using UnityEngine;

public class SentryNPCControl : NuevoNPCControl {
	public float sentryFOV = 80.0f;
	public float rotationWait = 3.0f;
	public float distanceRadius = 75.0f;
	public LOSQuadrant currentQuadrant { get; set; }
	/// <summary>
	/// Four flags, one per quadrant.
	/// </summary>
	public bool[] activeQuadrants = new bool[4];
	public float attackDelay = 0.5f;
	public float scanRefreshRate = 0.5f;
	public float[] lastSawPlayer { get; set; }
	public int currentQuadrantLower { get; set; }
	public int currentQuadrantUpper { get; set; }
	public int playerToAttack { get; set; }

	protected override void Awake() {
		base.Awake();
		// Sizes lastSawPlayer for two entries and starts scanning in Quadrant2 over 0 to 90, with
		// player index 0.
		lastSawPlayer = new float[2];
		currentQuadrant = LOSQuadrant.Quadrant2;
		currentQuadrantLower = 0;
		currentQuadrantUpper = 90;
		playerToAttack = 0;
	}

	#region Strategy Overrides
	public override ILogicStrategy initialLogic {
		get { return SentryScanStrategy.Instance; }
	}

	public override IMovementStrategy initialMovement {
		get { return IdleMovementStrategy<SentryNPCControl>.Instance; }
	}

	public override IAnimationStrategy initialAnimation {
		get { return IdleAnimationStrategy<SentryNPCControl>.Instance; }
	}
	#endregion
}
