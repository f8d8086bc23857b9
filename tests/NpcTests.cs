/*
 * Exercises non-player characters and bosses end to end: each test builds a level, assembles
 * characters from components in code, steps the simulation with Run, drives the active player with
 * held or tapped inputs, and checks each character's logic strategy, goal, effector and the
 * player's health. The builders follow one order. Objects are created inactive, then given their
 * components and fields, then passed to the configure callback, and only then activated, so the
 * characters' start-up code sees a complete setup. Until records the strategy names a character
 * passes through, so a failing assert prints the path it took. Difficulty and the random seed are
 * set first because cower times and random choices depend on them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelBuilder;

/// NPCs and bosses (D28-D35) in code-built levels.
public class NpcTests
{
	/// A level with Zappy at the entrance (z 0) on a long floor, at a difficulty.
	static LevelManager Level(Difficulty difficulty = Difficulty.Medium)
	{
		// This is a global preference, so it is set before any character exists; the cower-time
		// theory shows it scaling a base cower time of 5 to 25, 15 and 5 seconds.
		PrefsDB.GameDifficulty = difficulty;
		// A fixed seed makes random choices, such as the wanderer's goals, repeat from run to run.
		UnityEngine.Random.seed = 1;
		return LevelBuilder.Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
	}

	/// A clip of the given length carrying signals to the animation callback router at the given times.
	static AnimationClip Clip(string name, float length, WrapMode wrap, params (float time, string signal)[] signals)
	{
		AnimationClip clip = new AnimationClip(name, length);
		clip.wrapMode = wrap;
		// Each event calls a method named Signal on the clip's object with the signal string; the
		// AnimationCallbackRouter added by Npc and Boss is the component meant to receive it.
		foreach ((float time, string signal) in signals)
			clip.AddEvent(new AnimationEvent { time = time, functionName = "Signal", stringParameter = signal });
		return clip;
	}

	/// <summary>
	/// Builds one animation entry by filling its _type and _clip fields by name through Set.
	/// </summary>
	static CreavureAnimation Anim(AnimType type, AnimationClip clip)
	{
		CreavureAnimation a = new CreavureAnimation();
		Set(a, "_type", type);
		Set(a, "_clip", clip);
		return a;
	}

	/// An NPC standing at a place, with its controller, the given animations, callback router, skinned mesh, a stunner
	/// effector reaching 1.2 to either side and a hit box; configure runs before it wakes.
	static T Npc<T>(Vector3 at, Action<T> configure, params CreavureAnimation[] animations) where T : NuevoNPCControl
	{
		GameObject go = new GameObject(typeof(T).Name);
		// The object stays inactive while it is assembled, which holds back its start-up code;
		// activation at the end of this method lets that code see the controller, animations,
		// effector, hit box and configured fields together.
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<CharacterController>().height = 1;
		go.AddComponent<Animation>();
		// The animation list goes to the manager before the NPC component is added, so it is
		// present when the NPC starts.
		Set(go.AddComponent<CharacterAnimationManager>(), "animations", animations);
		go.AddComponent<AnimationCallbackRouter>();
		T npc = go.AddComponent<T>();
		npc.skinnedMesh = go.AddComponent<SkinnedMeshRenderer>();
		npc.skinnedMesh.material = new Material(Shader.Find("Diffuse"));
		npc.npcType = new NpcType();
		GameObject effector = new GameObject("effector");
		effector.transform.parent = go.transform;
		effector.transform.localPosition = Vector3.zero;
		// The reach box is 2.4 deep and centred on the NPC, so it reaches 1.2 along z each way,
		// matching the detectRadius of 1.2 that the tests use.
		BoxCollider reach = effector.AddComponent<BoxCollider>();
		reach.isTrigger = true;
		reach.size = new Vector3(1, 2, 2.4f);
		// The links run both ways: the stunner knows its controller, and the controller uses the
		// stunner as its effector.
		Stunner stunner = effector.AddComponent<Stunner>();
		stunner.controller = npc;
		npc.effector = stunner;
		GameObject hitBox = new GameObject("hit box");
		// The hit box is also kept inactive until its InterHitBox has been given the controller,
		// then it is switched on.
		hitBox.SetActive(false);
		hitBox.transform.parent = go.transform;
		hitBox.transform.localPosition = Vector3.zero;
		BoxCollider body = hitBox.AddComponent<BoxCollider>();
		body.isTrigger = true;
		// The body box is 2.2 deep (1.1 each way), a little shorter than the 2.4 reach.
		body.size = new Vector3(1, 2, 2.2f);
		Set(hitBox.AddComponent<InterHitBox>(), "controller", npc);
		hitBox.SetActive(true);
		// configure runs while the object is still inactive, so any fields it sets are in place
		// before start-up.
		configure(npc);
		go.SetActive(true);
		return npc;
	}

	/// <summary>
	/// The default height of 0.6 is the height at which floor-standing NPCs are placed in these
	/// tests.
	/// </summary>
	static WaypointBehaviour Waypoint(float z, float y = 0.6f, MovementMode mode = MovementMode.Walk)
	{
		WaypointBehaviour w = new GameObject("waypoint").AddComponent<WaypointBehaviour>();
		w.transform.position = new Vector3(0, y, z);
		w.mode = mode;
		return w;
	}

	static Vector3 At(PlayerCharacterControl c) { return c.characterController.transform.position; }

	/// <summary>
	/// Drops the generic arity suffix from type names, so "ChaseLogicStrategy`1" becomes
	/// "ChaseLogicStrategy"; a null strategy is recorded as "null".
	/// </summary>
	static string Name(ILogicStrategy s) { return s == null ? "null" : s.GetType().Name.Split('`')[0]; }

	/// Runs frames until the condition holds (at most the given time), noting each logic strategy the NPC takes.
	static void Until(Func<bool> done, float seconds, NuevoCharacterControl npc, List<string> seen)
	{
		// The condition is checked before each frame, so a condition that already holds runs no
		// frames; the frame budget is seconds divided by Frame, rounded.
		for (int i = 0; i < (int) Math.Round(seconds / Frame) && !done(); i++)
		{
			Run(Frame);
			string now = Name(npc.logicStrategy);
			// Only changes are recorded: a strategy held for many frames appears once, but a
			// return to an earlier strategy appears again.
			if (seen.Count == 0 || seen[seen.Count - 1] != now) seen.Add(now);
		}
		// On timeout the assert message lists every strategy seen, in order.
		Assert.True(done(), string.Join(" ", seen));
	}

	[Fact]
	public void D28_PatrollerChasesAttacksRecoversGivesUpAndCowersWhenHit()
	{
		Level();
		// The patroller starts at z 10 between waypoints at z 9 and z 13; a cower time of 2 at
		// Medium difficulty becomes 6 seconds, by the 3x scaling shown in the difficulty theory.
		PatrolNPCControl npc = Npc<PatrolNPCControl>(new Vector3(0, 0.6f, 10), n =>
		{
			n.waypoints = new[] { Waypoint(9), Waypoint(13) };
			n.doThink = true;
			n.chaseZoneRadius = 5;
			n.detectRadius = 1.2f;
			SetCowerTime(n, 2);
		}, Anim(AnimType.Attack, Clip("attack", 0.5f, WrapMode.Once)), Anim(AnimType.Cower, Clip("cower", 1, WrapMode.Loop)));
		// The chase volume is centred at z 12 and is 12 deep, so it spans z 6 to 18; the player
		// enters and leaves it along z.
		InterChaseVolume volume = Trigger<InterChaseVolume>("chase volume", new Vector3(0, 1, 12), new Vector3(2, 4, 12), v => Set(v, "patrolControls", new List<PatrolNPCControl> { npc }));
		npc.chaseLimitVolume = volume;
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		InterPlayer player = zappy.playerObject;
		List<string> seen = new List<string>();
		// Half a second in, the patroller is heading for the far waypoint and has already passed z
		// 10.5.
		Assert.Equal(new Vector3(0, 0.6f, 13), npc.goal.Motion);
		Assert.True(npc.position.z > 10.5f);

		// Walking right carries the player toward increasing z, toward the NPC; walking left back
		// out of range returns it to patrolling.
		Hold(GameInput.Action.Right);
		Until(() => npc.logicStrategy is ChaseLogicStrategy<PatrolNPCControl>, 3, npc, seen);
		Hold(GameInput.Action.Right, false);
		Hold(GameInput.Action.Left);
		Until(() => npc.logicStrategy is PatrolLogicStrategy<PatrolNPCControl>, 3, npc, seen);
		Hold(GameInput.Action.Left, false);
		Hold(GameInput.Action.Right);
		Until(() => npc.logicStrategy is ChaseLogicStrategy<PatrolNPCControl>, 3, npc, seen);
		Hold(GameInput.Action.Right, false);
		// One hit takes the player from 1 to 0.5 health.
		Until(() => player.Health < 1, 5, npc, seen);
		Assert.Equal(0.5f, player.Health);
		Until(() => npc.logicStrategy is AttackRecoveryStrategy<PatrolNPCControl>, 2, npc, seen);
		Until(() => zappy.InState(MState.Grounded), 2, npc, seen);
		// Once the player has landed, the Special input hits the NPC, which flinches and then
		// cowers.
		Tap(GameInput.Action.Special);
		Until(() => npc.logicStrategy is CowerLogicStrategy<NuevoNPCControl>, 1, npc, seen);
		Hold(GameInput.Action.Left);
		Run(1);
		Hold(GameInput.Action.Left, false);
		// The 15-second budget covers the 6-second cower plus the walk back to patrolling.
		Until(() => npc.logicStrategy is PatrolLogicStrategy<PatrolNPCControl>, 15, npc, seen);
		Assert.Equal(new[] { "PatrolLogicStrategy", "ChaseLogicStrategy", "PatrolLogicStrategy", "ChaseLogicStrategy", "AttackStrategy",
			"AttackRecoveryStrategy", "HitLogicStrategy", "CowerLogicStrategy", "PatrolLogicStrategy" }, seen);
		// The effector is switched back on once patrolling resumes.
		Assert.True(npc.effector.Active);
	}

	/// <summary>
	/// Builds a bare NpcController with a behaviour of type T; configure receives the behaviour
	/// rather than the controller, and the controller is returned.
	/// </summary>
	static NpcController Crawler<T>(Vector3 at, Action<T> configure) where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<CharacterController>().height = 1;
		NpcController controller = go.AddComponent<NpcController>();
		controller.type = new NpcType();
		configure(go.AddComponent<T>());
		go.SetActive(true);
		return controller;
	}

	[Fact]
	public void D33_SurfaceCrawlerKeepsToTheRockTurningAtItsEdgeAndWallCrawlerOnlyFalls()
	{
		Level();
		// The rock spans y 0 to 4 and z 8 to 12, and the crawl core sits below its centre at y -5.
		Box("rock", new Vector3(0, 2, 10), new Vector3(2, 4, 4));
		Transform core = new GameObject("core").transform;
		core.position = new Vector3(0, -5, 10);
		SurfaceCrawler crawler = null;
		// The surface crawler starts 0.6 above the rock's top face; the wall crawler starts in the
		// air at z 4, clear of the rock, so it can only fall to the floor.
		NpcController surface = Crawler<SurfaceCrawler>(new Vector3(0, 4.6f, 9), c => { crawler = c; c.crawlOn = core; });
		NpcController wall = Crawler<WallCrawler>(new Vector3(0, 3, 4), c => { });
		NpcController idle = Crawler<MuseBehaviour>(new Vector3(0, 0.6f, 6), c => { });
		idle.graphics = new GameObject("shell").transform;
		idle.graphics.parent = idle.transform;

		Run(2f);
		// After 2 seconds the surface crawler is climbing near the rock's far edge at z 12, still
		// 0.6 above the top.
		Assert.Equal(MovementMode.Climb, surface.SelectedMove);
		Assert.InRange(surface.transform.position.z, 10.8f, 11.2f);
		Assert.Equal(0.6f, surface.transform.position.y - 4, 1);
		Assert.Equal(MovementMode.Idle, wall.SelectedMove);
		Assert.True(wall.IsGrounded);
		Assert.Equal(0.6f, wall.transform.position.y, 1);
		Assert.Equal(4f, wall.transform.position.z, 3);
		// A controller given no goal stays put, its shell facing the way it was.
		Assert.Equal(0f, Vector3.Angle(Vector3.forward, idle.graphics.forward), 1);

		// Two seconds later its direction has turned back toward negative z, and it is still on
		// top of the rock between z 11 and 12.2.
		Run(2f);
		Assert.True(crawler.direction.z < 0);
		Assert.InRange(surface.transform.position.z, 11f, 12.2f);
		Assert.Equal(0.6f, surface.transform.position.y - 4, 1);
	}

	static void SetCowerTime(NuevoNPCControl npc, float seconds) { Set(npc, "cowerTime", seconds); }

	[Theory]
	[InlineData(Difficulty.Easy, 25f)]
	[InlineData(Difficulty.Medium, 15f)]
	[InlineData(Difficulty.Hard, 5f)]
	public void HitFlinchesThenCowersForLongerOnEasierDifficultiesThenPatrols(Difficulty difficulty, float cower)
	{
		Level(difficulty);
		PatrolNPCControl npc = Npc<PatrolNPCControl>(new Vector3(0, 0.6f, 4), n => { n.waypoints = new[] { Waypoint(4) }; SetCowerTime(n, 5); },
			Anim(AnimType.Cower, Clip("cower", 1, WrapMode.Loop)));
		// A short run lets the NPC start and take its difficulty-scaled cower time from the base
		// of 5.
		Run(0.1f);
		Assert.Equal(cower, npc.CowerTime);
		// WasAttacked is given no attacker; the hit strategy takes over at once and switches the
		// effector off.
		npc.WasAttacked(null);
		Assert.IsType<HitLogicStrategy<NuevoNPCControl>>(npc.logicStrategy);
		Assert.False(npc.effector.Active);
		Run(0.4f);
		Assert.IsType<CowerLogicStrategy<NuevoNPCControl>>(npc.logicStrategy);
		// At this point cower − 0.1 seconds have passed since the hit (0.4 + cower − 0.5), and the
		// NPC is still cowering.
		Run(cower - 0.5f);
		Assert.IsType<CowerLogicStrategy<NuevoNPCControl>>(npc.logicStrategy);
		// At cower + 0.5 seconds after the hit the NPC is patrolling again with its effector on;
		// at Hard, for example, that is after 5.5 seconds.
		Run(0.6f);
		Assert.IsType<PatrolLogicStrategy<PatrolNPCControl>>(npc.logicStrategy);
		Assert.True(npc.effector.Active);
	}

	[Theory]
	[InlineData(0f, "ChaseLogicStrategy")]
	[InlineData(1f, "PatrolLogicStrategy")]
	public void RecoveryRunsBesideTheTargetThenChasesAgainOnlyWhileTheTargetIsWithinTheChaseLimit(float chaseLimit, string next)
	{
		Level();
		PatrolNPCControl npc = Npc<PatrolNPCControl>(new Vector3(0, 0.6f, 4), n =>
		{
			n.waypoints = new[] { Waypoint(4) };
			n.detectRadius = 1.2f;
			n.chaseLimit = chaseLimit;
		});
		Run(0.5f);
		// Setting the target and forcing the recovery strategy by hand skips the chase and attack
		// that would normally lead here.
		npc.TargetPlayer = Active.playerObject;
		npc.logicStrategy = npc.attackRecoveryStrategy;
		// The recovery goal lies 1.5 past the player along z, and the effector stays off while the
		// NPC recovers.
		Assert.Equal(1.5f, npc.goal.Motion.z - At(Active).z, 3);
		Assert.False(npc.effector.enabled);
		List<string> seen = new List<string>();
		// This runs until one strategy change follows recovery.
		Until(() => seen.Count > 1, 3, npc, seen);
		Assert.Equal(new[] { "AttackRecoveryStrategy", next }, seen);
		// With a chase limit of 0 the target is kept and the NPC chases; with 1 the target is
		// cleared and it patrols.
		Assert.Equal(chaseLimit == 0, npc.TargetPlayer != null);
		Assert.True(npc.effector.enabled);
	}

	[Fact]
	public void D32_SentryScansItsQuadrantsAndChasesAPlayerInItsLineOfSight()
	{
		Level();
		// The sentry hovers at height 5 with two of its four quadrant flags set.
		SentryNPCControl sentry = Npc<SentryNPCControl>(new Vector3(0, 5, 10), n =>
		{
			n.activeQuadrants = new[] { true, false, true, false };
			n.npcType.flySpeed = 3;
		});
		Run(0.5f);
		InterPlayer player = Active.playerObject;
		Assert.IsType<SentryScanStrategy>(sentry.logicStrategy);
		// The quadrant is still Quadrant2 at 2.9 seconds, has become Quadrant4 by 3.2 seconds, and
		// by 3.8 seconds the sentry is chasing the player.
		Assert.Equal(LOSQuadrant.Quadrant2, sentry.currentQuadrant);
		Run(2.4f);
		Assert.Equal(LOSQuadrant.Quadrant2, sentry.currentQuadrant);
		Assert.IsType<SentryScanStrategy>(sentry.logicStrategy);
		Run(0.3f);
		Assert.Equal(LOSQuadrant.Quadrant4, sentry.currentQuadrant);
		Assert.IsType<SentryScanStrategy>(sentry.logicStrategy);
		Run(0.6f);
		Assert.IsType<SentryChaseStrategy>(sentry.logicStrategy);
		Assert.Same(player, sentry.TargetPlayer);
		Run(1);
		// After one more second of chasing at fly speed 3, the sentry is within 8 of the player.
		Assert.True(Vector3.Distance(sentry.position, player.position) < 8, sentry.position + " " + player.position);
	}

	/// A camper-like NPC woken by an activation region around it.
	static T Camper<T>(float z) where T : CamperControl
	{
		// The manager and NPC are linked both ways: the NPC's activation field and the manager's
		// control field point at each other.
		ActivationManager manager = new GameObject("activation").AddComponent<ActivationManager>();
		T npc = Npc<T>(new Vector3(0, 0.6f, z), n => n.activation = manager, Anim(AnimType.Attack, Clip("attack", 1, WrapMode.Loop)),
			Anim(AnimType.Idle, Clip("idle", 1, WrapMode.Loop)));
		manager.control = npc;
		// The region is centred on the NPC and is 6 deep, so it covers z − 3 to z + 3.
		Trigger<ActivationRegion>("activation region", new Vector3(0, 1, z), new Vector3(2, 4, 6), r => r.manager = manager);
		return npc;
	}

	[Fact]
	public void D30_CamperWakesWhileAPlayerIsInItsRegionAndTheGrabberGrabsThrowsAndReleases()
	{
		Level();
		// The camper's region spans z 2 to 8, and the grabber's spans z −15 to −9, behind the
		// player's start.
		CamperControl camper = Camper<CamperControl>(5);
		GrabberNPCControl grabber = Camper<GrabberNPCControl>(-12);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		InterPlayer player = zappy.playerObject;
		Assert.IsType<CamperWaitStrategy<CamperControl>>(camper.logicStrategy);
		// A waiting camper keeps its effector off.
		Assert.False(camper.effector.Active);

		Hold(GameInput.Action.Right);
		Run(0.8f);
		Hold(GameInput.Action.Right, false);
		Run(0.4f);
		// After walking right for 0.8 seconds, the player is listed in the region and the camper
		// attacks with its effector on; walking back out empties the list and the camper waits
		// again.
		Assert.Contains(player, camper.activation.players);
		Assert.IsType<CamperAttackStrategy<CamperControl>>(camper.logicStrategy);
		Assert.True(camper.effector.Active);
		Hold(GameInput.Action.Left);
		Run(0.8f);
		Hold(GameInput.Action.Left, false);
		Run(0.4f);
		Assert.Empty(camper.activation.players);
		Assert.IsType<CamperWaitStrategy<CamperControl>>(camper.logicStrategy);
		Assert.False(camper.effector.Active);

		grabber.effector.damage = -1;
		Hold(GameInput.Action.Left);
		// Walking left for at most 100 frames brings the player into the grabber's region.
		for (int i = 0; i < 100 && grabber.grabbedPlayer == null; i++) Run(Frame);
		Hold(GameInput.Action.Left, false);
		Assert.Same(player, grabber.grabbedPlayer);
		// While grabbed, the player's strategy is the grabbed one, its character controller is
		// parented under the grabber, and it is stunned.
		Assert.IsType<GrabbedLogicStrategy<PlayerCharacterControl>>(zappy.logicStrategy);
		Assert.Same(grabber.transform, zappy.characterController.transform.parent);
		Assert.True(player.stateManager.IsStateActive(CState.Stunned));
		float z = At(zappy).z;
		// Because of that parenting, moving the grabber 2 along z carries the player along.
		grabber.transform.position += new Vector3(0, 0, 2);
		Run(0.1f);
		Assert.Equal(z + 2, At(zappy).z, 1);
		Assert.Equal(1f, player.Health);
		// Health stays at 1 while held and drops to 0.5 once the stun time has run out.
		Run(((Stunner) grabber.effector).stunTime);
		Assert.Equal(0.5f, player.Health);
		// On release, the controller is unparented, the player goes back under its graphics
		// object, it starts falling, and the grabber returns to waiting.
		Assert.Null(zappy.characterController.transform.parent);
		Assert.Same(player.graphicsObject.transform, zappy.transform.parent);
		Assert.Null(grabber.grabbedPlayer);
		Assert.Same(zappy.fallStrategy, zappy.logicStrategy);
		Assert.IsType<CamperWaitStrategy<CamperControl>>(grabber.logicStrategy);
	}

	[Fact]
	public void D31_SpiderDropsOnAPlayerGrabsAndLiftsItThenThrowsItAndClimbsBack()
	{
		Level();
		ActivationManager manager = new GameObject("activation").AddComponent<ActivationManager>();
		SpiderControl spider = Npc<SpiderControl>(new Vector3(0, 5, 4), n =>
		{
			// The spider hangs at height 5 over z 4, and its single flying waypoint is at the same
			// spot.
			n.waypoints = new[] { Waypoint(4, 5, MovementMode.Fly) };
			n.npcType.flySpeed = 1;
			n.activation = manager;
			n.dropLine = new GameObject("line").AddComponent<LineRenderer>();
			n.dropLine.transform.parent = n.transform;
			((Stunner) n.effector).stunTime = 1;
		});
		spider.effector.damage = -1;
		manager.control = spider;
		// The 2 × 2 × 2 region at floor level covers z 3 to 5 below the spider.
		Trigger<ActivationRegion>("activation region", new Vector3(0, 1, 4), new Vector3(2, 2, 2), r => r.manager = manager);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		InterPlayer player = zappy.playerObject;
		Assert.IsType<SpiderPatrolStrategy>(spider.logicStrategy);
		float floor = At(zappy).y;

		List<string> seen = new List<string>();
		Hold(GameInput.Action.Right);
		Run(0.7f);
		Hold(GameInput.Action.Right, false);
		// Walking right for 0.7 seconds puts the player under the spider, which drops, grabs and
		// then retreats.
		Until(() => spider.logicStrategy is SpiderRetreatStrategy, 3, spider, seen);
		Assert.Equal(new[] { "SpiderAttackStrategy", "SpiderRetreatStrategy" }, seen);
		// When the retreat starts, the spider is below height 2.5 with its drop line shown.
		Assert.True(spider.position.y < 2.5f && spider.dropLine.enabled);
		Assert.Same(player, spider.grabbedPlayer);
		Run(0.5f);
		Assert.IsType<GrabbedLogicStrategy<PlayerCharacterControl>>(zappy.logicStrategy);
		// Half a second later the player has been lifted more than 0.8 above the floor, still
		// parented under the spider.
		Assert.True(At(zappy).y > floor + 0.8f);
		Assert.Same(spider.transform, zappy.characterController.transform.parent);
		Assert.Equal(1f, player.Health);
		Run(0.6f);
		// After the 1-second stun time set in configure, the player is thrown: health is 0.5, the
		// player is unparented and no longer stunned.
		Assert.Equal(0.5f, player.Health);
		Assert.Null(zappy.characterController.transform.parent);
		Assert.False(player.stateManager.IsStateActive(CState.Stunned));
		Until(() => spider.logicStrategy is SpiderPatrolStrategy, 3, spider, seen);
		Run(1);
		// Back on patrol, the spider has climbed above height 4.2 and hidden its drop line.
		Assert.True(spider.position.y > 4.2f);
		Assert.False(spider.dropLine.enabled);
	}

	[Fact]
	public void D29_BirdRetreatsToItsRallyPointBatAndBugCowerAtOnceDragonflyAlwaysWorksRandomPatrollerWanders()
	{
		// At Hard the cower-time scale is 1, so cower times of 1 here last one second.
		Level(Difficulty.Hard);
		// With this component on the camera, the dragonfly at z 150 is expected to stay
		// operational while the plain patroller at z 153 is not.
		Camera.main.gameObject.AddComponent<WRAP_CameraActiveRegion>();
		RallyPointBehaviour rally = new GameObject("rally").AddComponent<RallyPointBehaviour>();
		rally.transform.position = new Vector3(0, 6, 16);
		rally.mode = MovementMode.Fly;
		BirdNPCControl bird = Npc<BirdNPCControl>(new Vector3(0, 3, 10), n =>
		{
			n.waypoints = new[] { Waypoint(8, 3, MovementMode.Fly), Waypoint(12, 3, MovementMode.Fly) };
			n.npcType.flySpeed = 3;
			n.rallyPoint = rally;
			SetCowerTime(n, 1);
		});
		Action<BatNPCController> smoke = b =>
		{
			b.constantSmoke = new GameObject("smoke").AddComponent<ParticleEmitter>();
			b.poof = new GameObject("poof").AddComponent<ParticleEmitter>();
			b.reform = new GameObject("reform").AddComponent<ParticleEmitter>();
			// The poof and reform emitters start with emission off and a count of 5 each; the
			// bat's hit emits the 5 poof particles.
			b.poof.emit = b.reform.emit = false;
			b.poofEmission = b.reformEmission = 5;
			b.waypoints = new[] { Waypoint(-6) };
			SetCowerTime(b, 1);
		};
		BatNPCController bat = Npc<BatNPCController>(new Vector3(0, 0.6f, -6), smoke);
		// The hit box exists only after Npc has built it as a child, so it is looked up
		// afterwards.
		bat.hitBox = bat.GetComponentInChildren<InterHitBox>();
		BugCloudController bug = Npc<BugCloudController>(new Vector3(0, 0.6f, -9), b => { b.waypoints = new[] { Waypoint(-9) }; SetCowerTime(b, 1); });
		DragonflyController dragonfly = Npc<DragonflyController>(new Vector3(0, 0.6f, 150), d => d.waypoints = new[] { Waypoint(150) });
		PatrolNPCControl faraway = Npc<PatrolNPCControl>(new Vector3(0, 0.6f, 153), d => d.waypoints = new[] { Waypoint(153) });
		RandomPatrolNPCControl wanderer = Npc<RandomPatrolNPCControl>(new Vector3(0, 4, -20), r => { r.randomTravelRadius = 3; r.npcType.flySpeed = 2; });
		Run(0.5f);

		bird.WasAttacked(null);
		bat.WasAttacked(null);
		bug.WasAttacked(null);
		// The hit bird retreats toward the rally point with its effector off; the bat hides its
		// mesh and hit box; the bug cowers.
		Assert.IsType<BirdRetreatStrategy>(bird.logicStrategy);
		Assert.Equal(rally.ScenePoint, bird.goal.Motion);
		Assert.False(bird.effector.Active);
		Assert.IsType<BatCowerStrategy>(bat.logicStrategy);
		Assert.False(bat.skinnedMesh.enabled);
		Assert.False(bat.hitBox.gameObject.active);
		Assert.Equal(5, bat.poof.particleCount);
		Assert.IsType<BugCowerStrategy>(bug.logicStrategy);
		// After 1.2 seconds, longer than the 1-second cower, the bat and bug patrol again, and the
		// bat has shown its mesh and hit box and emitted reform particles.
		Run(1.2f);
		Assert.IsType<PatrolLogicStrategy<PatrolNPCControl>>(bat.logicStrategy);
		Assert.True(bat.skinnedMesh.enabled && bat.hitBox.gameObject.active);
		Assert.True(bat.reform.particleCount > 0);
		Assert.IsType<PatrolLogicStrategy<PatrolNPCControl>>(bug.logicStrategy);
		// The bird reaches the rally point within 5 seconds and patrols again 1.1 seconds later,
		// with its effector on.
		Until(() => bird.isRallying, 5, bird, new List<string>());
		Assert.True(Vector3.Distance(bird.position, rally.ScenePoint) < 1);
		Run(1.1f);
		Assert.IsType<PatrolLogicStrategy<PatrolNPCControl>>(bird.logicStrategy);
		Assert.True(bird.effector.Active);

		Assert.True(dragonfly.IsOperational);
		Assert.False(faraway.IsOperational);

		HashSet<Vector3> goals = new HashSet<Vector3>();
		// Over 10 seconds every wander goal stays within the radius of 3 of the start, the body
		// stays within 4 of it, and more than two distinct goals appear.
		for (int i = 0; i < 100; i++)
		{
			Run(0.1f);
			goals.Add(wanderer.goal.Motion);
			Assert.True(Vector3.Distance(wanderer.goal.Motion, wanderer.initialPosition) <= 3);
			Assert.True(Vector3.Distance(wanderer.position, wanderer.initialPosition) <= 4);
		}
		Assert.True(goals.Count > 2);
	}

	/// A boss at a place, with its animations and a sound source for each of the named fields; configure runs before it wakes.
	static T Boss<T>(Vector3 at, Action<T> configure, string[] sounds, params CreavureAnimation[] animations) where T : BossCharacterControl
	{
		// Unlike Npc, no CharacterController, effector or hit box is added.
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<Animation>();
		Set(go.AddComponent<CharacterAnimationManager>(), "animations", animations);
		go.AddComponent<AnimationCallbackRouter>();
		T boss = go.AddComponent<T>();
		foreach (string sound in sounds)
		{
			GameObject source = new GameObject(sound);
			source.transform.parent = go.transform;
			AudioSource audio = source.AddComponent<AudioSource>();
			audio.clip = new AudioClip(sound, 1);
			// Each sound name must be a public field of T; GetField returns null for any other
			// name, and SetValue on null would throw.
			typeof(T).GetField(sound).SetValue(boss, audio);
		}
		configure(boss);
		go.SetActive(true);
		return boss;
	}

	/// A projectile as the scene holds it where the boss spawns it: a body held still until thrown.
	static GameObject Projectile(string name, Transform parent, Vector3 at)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = at;
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	static List<Rigidbody> Thrown(string name)
	{
		List<Rigidbody> found = new List<Rigidbody>();
		foreach (Rigidbody r in UnityEngine.Object.FindObjectsOfType(typeof(Rigidbody)))
			if (r.name == name + "(Clone)") found.Add(r);
		return found;
	}

	[Fact]
	public void D34_TroutPicksAttacksWhileAPlayerIsInItsTriggerThrowsOnItsSignalsAndTurnsSadWhenFinished()
	{
		Level();
		TroutCharacterControl trout = Boss<TroutCharacterControl>(new Vector3(0, 3, 20), t =>
		{
			// Equal bounds pin the idle time to 0.5 seconds; each attack is performed twice.
			t.idleTimeLowerBound = t.idleTimeUpperBound = 0.5f;
			t.rockLobCount = 2;
			t.waterShotCount = 2;
			t.lobProperties.prefab = Projectile("lob", t.transform, new Vector3(0, 5, 19));
			t.lobProperties.travelTime = 1;
			t.throwProperties.prefab = Projectile("rock", t.transform, new Vector3(0, 5, 19));
			t.throwProperties.travelTime = 0.5f;
			t.waterProjectile.prefab = Projectile("water", t.transform, new Vector3(0, 4, 18));
			// Unlike the rock templates, the water template is not kinematic.
			t.waterProjectile.prefab.GetComponent<Rigidbody>().isKinematic = false;
			t.waterProjectile.travelTime = 0.5f;
		}, new[] { "roar", "cry", "grab", "rockThrow", "drink", "spit" },
			Anim(AnimType.Idle, Clip("idle", 1, WrapMode.Loop)),
			Anim(AnimType.GTRockLob, Clip("lob", 1, WrapMode.Loop, (0.3f, "BOSS_TROUT_LOB_GRAB"), (0.6f, "BOSS_TROUT_LOB_THROW"), (0.9f, "BOSS_TROUT_LOB_DONE"))),
			Anim(AnimType.GTRockThrow, Clip("throw", 1, WrapMode.Once, (0.3f, "BOSS_TROUT_THROW_GRAB"), (0.6f, "BOSS_TROUT_THROW_THROW"), (0.9f, "BOSS_TROUT_THROW_DONE"))),
			Anim(AnimType.GTDrinkSequence, Clip("drink", 0.5f, WrapMode.Once, (0.4f, "BOSS_TROUT_DRINK_DONE"))),
			Anim(AnimType.GTWaterShoot, Clip("shoot", 0.3f, WrapMode.Once, (0.1f, "BOSS_TROUT_WSHOT_FIRE"), (0.25f, "BOSS_TROUT_WSHOT_DONE"))),
			Anim(AnimType.GTShootReset, Clip("stand", 0.3f, WrapMode.Once, (0.25f, "BOSS_TROUT_STAND_DONE"))),
			Anim(AnimType.Sad, Clip("sad", 1, WrapMode.Loop)));
		// The attack zone spans z −5 to 5 and contains the player's start; its single descriptor
		// makes RockLob certain.
		TroutAttackTrigger trigger = Trigger<TroutAttackTrigger>("attack zone", new Vector3(0, 1, 0), new Vector3(2, 4, 10), a =>
		{
			a.trout = trout;
			a.attacks = new[] { new TroutAttackTrigger.AttackDescriptor { attack = TroutCharacterControl.AttackType.RockLob, probability = 1 } };
		});
		// The finish zone spans z 7 to 9, so walking right later reaches it.
		Trigger<FinishBossTrigger>("finish", new Vector3(0, 1, 8), new Vector3(2, 4, 2), f => f.boss = trout);
		List<string> seen = new List<string>();
		Run(0.3f);
		// The lob is aimed 0.75 above the player's feet; one travel time of 1 second after
		// release, it is within 0.5 of that point.
		Vector3 target = At(Active) + new Vector3(0, 0.75f, 0);
		Assert.IsType<TroutIdleStrategy>(trout.logicStrategy);
		Assert.Same(RockLobStrategy.Instance, trout.NextAction);

		// A lob counts as thrown once a clone exists and is no longer kinematic; it is unparented
		// from the boss on release.
		Until(() => Thrown("lob").Count == 1 && !Thrown("lob")[0].isKinematic, 3, trout, seen);
		Assert.Equal(new[] { "TroutIdleStrategy", "RockLobStrategy" }, seen);
		Rigidbody lob = Thrown("lob")[0];
		Assert.Null(lob.transform.parent);
		Run(1);
		Assert.True(Vector3.Distance(target, lob.position) < 0.5f, lob.position + " " + target);
		// Changing the descriptor's attack switches the next pick; by the first rock throw, the
		// second of the two lobs has been thrown.
		trigger.attacks[0].attack = TroutCharacterControl.AttackType.RockThrow;
		Until(() => Thrown("rock").Count == 1 && !Thrown("rock")[0].isKinematic, 3, trout, seen);
		Assert.Equal(2, Thrown("lob").Count);
		Assert.Equal(new[] { "TroutIdleStrategy", "RockLobStrategy", "RockThrowStrategy" }, seen);
		trigger.attacks[0].attack = TroutCharacterControl.AttackType.WaterSpit;
		Until(() => trout.logicStrategy is WaterCannonStrategy, 3, trout, seen);
		// Two water shots produce two water clones.
		Until(() => trout.numTimesPerformed.waterShoot == 2, 3, trout, seen);
		Assert.Equal(2, Thrown("water").Count);

		Hold(GameInput.Action.Right);
		// Walking into the finish zone ends the fight: the trout turns sad, plays its sad
		// animation and plays its cry sound.
		Until(() => trout.BossFinished, 3, trout, seen);
		Hold(GameInput.Action.Right, false);
		Run(0.1f);
		Assert.IsType<TroutSadStrategy>(trout.logicStrategy);
		Assert.True(trout.animations.IsAnimationPlaying(AnimType.Sad));
		Assert.True(trout.cry.isPlaying);
	}

	[Fact]
	public void D35_FalconSummonsMinionsThatRetreatWhenHitThenSmashesWithItsHurricaneAndCallsLightning()
	{
		PrefsDB.GameDifficulty = Difficulty.Hard;
		UnityEngine.Random.seed = 1;
		// Two characters are built; Bitey is the active one, and Zappy stays inactive as a check
		// for the wind.
		LevelBuilder.Level(new Vector3(0, 0.5f, 0), Creavure.Bitey, Creavure.Zappy);
		new GameObject("fade").AddComponent<FullscreenFade>();
		RallyPointBehaviour rally = new GameObject("rally").AddComponent<RallyPointBehaviour>();
		rally.transform.position = new Vector3(0, 8, 22);
		rally.mode = MovementMode.Fly;
		FalconCharacterControl falcon = null;
		MinionBirdControl[] minions = new MinionBirdControl[2];
		// Two minions start at z 18 and 19, each flying toward a waypoint at z 18 and sharing the
		// rally point.
		for (int i = 0; i < 2; i++)
			minions[i] = Npc<MinionBirdControl>(new Vector3(0, 6, 18 + i), m =>
			{
				m.waypoints = new[] { Waypoint(18, 6, MovementMode.Fly) };
				m.npcType.flySpeed = 4;
				m.rallyPoint = rally;
				SetCowerTime(m, 1);
			}, Anim(AnimType.Fly, Clip("fly", 1, WrapMode.Loop)));
		falcon = Boss<FalconCharacterControl>(new Vector3(0, 8, 25), f =>
		{
			f.idleTimeLowerBound = f.idleTimeUpperBound = 0.5f;
			f.minions = minions;
			f.HurricaneForce = 4;
			f.lightning = new GameObject("bolt").AddComponent<LightningBurst>();
			f.lightning.defaultTarget = new GameObject("ground").transform;
			f.lightning.transform.position = new Vector3(0, 10, 25);
			f.lightning.defaultTarget.position = new Vector3(0, 0, 25);
			f.lightning.gameObject.SetActive(false);
			f.lightningCharge = new GameObject("charge").AddComponent<ChainLightningManager>();
			f.lightningCharge.lightning = new LightningBurst[0];
			f.preLightning = new GameObject("pre").AddComponent<ParticleEmitter>();
			f.windGust = new GameObject("gust").AddComponent<GustingParticles>();
			Set(f.windGust, "particles", f.windGust.gameObject.AddComponent<ParticleAnimator>());
		}, new[] { "caw", "hurricane", "zap", "summon" },
			Anim(AnimType.FESonicCaw, Clip("caw", 0.5f, WrapMode.Once)),
			Anim(AnimType.FEScan, Clip("scan", 1, WrapMode.Loop)),
			Anim(AnimType.FESummoning, Clip("summon", 1, WrapMode.Once, (0.4f, "BOSS_FALCON_SPAWN"), (0.9f, "BOSS_FALCON_SPAWN_DONE"))),
			Anim(AnimType.FEHurricaneSmash, Clip("smash", 1, WrapMode.Once, (0.2f, "BOSS_FALCON_SMASH"), (0.9f, "BOSS_FALCON_SMASH_DONE"))),
			Anim(AnimType.FELightningMissile, Clip("strike", 1, WrapMode.Once, (0.3f, "BOSS_FALCON_SUMMON"), (0.9f, "BOSS_FALCON_SUMMON_DONE"))));
		foreach (MinionBirdControl m in minions)
		{
			m.falconElm = falcon;
			// The minions are switched off completely, so they only reappear when the falcon
			// summons them.
			m.gameObject.SetActiveRecursively(false);
		}
		Trigger<FalconAttackTrigger>("attack zone", new Vector3(0, 1, 0), new Vector3(2, 4, 10), a =>
		{
			a.falconElm = falcon;
			// The attack zone runs through summoning, then the hurricane smash, then lightning,
			// each after a 0.5-second delay.
			a.attacks = new[]
			{
				new FalconCharacterControl.FalconElmAttack { type = FalconCharacterControl.AttackType.SummonMinions, delay = 0.5f, argument = 2 },
				new FalconCharacterControl.FalconElmAttack { type = FalconCharacterControl.AttackType.HurricaneSmash, delay = 0.5f, argument = 1 },
				new FalconCharacterControl.FalconElmAttack { type = FalconCharacterControl.AttackType.LightningStrike, delay = 0.5f, argument = 1 }
			};
		});
		List<string> seen = new List<string>();
		Run(0.3f);
		PlayerCharacterControl bitey = Active;
		Assert.IsType<FalconIdleStrategy>(falcon.logicStrategy);
		// The caw sound plays while the falcon idles.
		Assert.True(falcon.caw.isPlaying);

		// Both minions come back through the spawn signal and then chase the active player.
		Until(() => minions[1].gameObject.active, 2, falcon, seen);
		Run(0.1f);
		foreach (MinionBirdControl m in minions)
		{
			Assert.IsType<ChaseLogicStrategy<PatrolNPCControl>>(m.logicStrategy);
			Assert.Same(bitey.playerObject, m.TargetPlayer);
		}
		Run(1);
		// While the minions are out, the falcon holds MinionStrategy; once both are hit they
		// retreat and switch off, and the falcon idles again.
		Assert.IsType<MinionStrategy>(falcon.logicStrategy);
		foreach (MinionBirdControl m in minions) m.WasAttacked(null);
		Assert.IsType<MinionRetreatStrategy>(minions[0].logicStrategy);
		Until(() => !minions[0].gameObject.active && !minions[1].gameObject.active, 5, falcon, seen);
		Assert.Equal(new[] { "FalconIdleStrategy", "MinionStrategy", "FalconIdleStrategy" }, seen);

		// The gust timer marks the wind; jumping for 0.3 seconds during it makes the active
		// player's horizontal velocity equal the wind direction times the force of 4.
		Until(() => falcon.timers[HurricaneSmashStrategy.FALCON_GUST_TIMER].Running, 2, falcon, seen);
		Hold(GameInput.Action.Jump);
		Run(0.3f);
		Hold(GameInput.Action.Jump, false);
		Assert.Equal(falcon.WindDirection * falcon.HurricaneForce, bitey.horizontalVelocity);
		// The inactive player's horizontal velocity stays at 0 during the gust.
		Assert.Equal(0f, LevelManager.Instance.InactivePlayer.CurrentControl.horizontalVelocity);
		Until(() => falcon.logicStrategy is LightningStrategy, 3, falcon, seen);
		Assert.Equal(new[] { "FalconIdleStrategy", "MinionStrategy", "FalconIdleStrategy", "HurricaneSmashStrategy", "FalconIdleStrategy", "LightningStrategy" }, seen);
		float z = At(bitey).z;
		Until(() => falcon.lightning.gameObject.active, 1, falcon, seen);
		// The bolt and its ground target are moved to the active player's z, captured just before
		// the strike.
		Assert.Equal(z, falcon.lightning.transform.position.z, 3);
		Assert.Equal(z, falcon.lightning.defaultTarget.position.z, 3);
		Assert.True(falcon.zap.isPlaying);
		Until(() => falcon.logicStrategy is FalconIdleStrategy, 1, falcon, seen);
		// After the strike the falcon idles with the charge disabled, and the bolt is switched off
		// within another second.
		Assert.False(falcon.lightningCharge.enabled);
		Run(1);
		Assert.False(falcon.lightning.gameObject.active);
	}
}
