/*
 * Exercises creature behaviour end to end. Each test builds a small level with LevelBuilder's
 * Level, Box, Trigger, Gate and Vine, and lets it settle with Run. It then presses and releases
 * GameInput actions through Hold and Tap and checks positions, MState flags and component fields
 * on the creature that Active returns. LevelManager, CameraControl, PrefsDB and LoadingMenu are
 * read through static members, so each test rebuilds its own level before relying on them. The
 * menu tests build the HUD, pause, loading and title screens by hand with Child, Button, Label and
 * Root, keeping objects inactive while their fields are wired, and press them with Click.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelBuilder;

/// The creatures' jobs in a level built by code, driven by keys through MuseInput.
public class CreatureTests
{
	/// <summary>
	/// Reads the position from the CharacterController's transform, which is the body the movement
	/// code moves.
	/// </summary>
	static Vector3 At(PlayerCharacterControl c) { return c.characterController.transform.position; }

	[Fact]
	public void LevelStartSpawnsTheUsableCreaturesAtTheEntranceAndTheCameraFollowsTheFirst()
	{
		// Bitey and Zappy are both unlocked, so two players spawn, and the first creature listed
		// becomes players[0].
		Level(new Vector3(0, 1, 0), Creavure.Bitey, Creavure.Zappy);
		Run(0.5f);
		IList<InterPlayer> players = LevelManager.GetPlayers();
		Assert.Equal(2, players.Count);
		Assert.Equal(Creavure.Bitey, players[0].CurrentCreavure);
		Assert.Equal(Creavure.Zappy, players[1].CurrentCreavure);
		// The first creature stands at the entrance's z of 0, and the second spawns 3 units behind
		// it at z = -3.
		Assert.Equal(0f, At(players[0].CurrentControl).z, 3);
		Assert.Equal(-3f, At(players[1].CurrentControl).z, 3);
		Assert.True(players[0].CurrentControl.InState(MState.Grounded));
		Assert.Same(players[0].CameraTarget, CameraControl.Main.Target);
	}

	[Fact]
	public void RunningMovesAlongZAtRunSpeedAndTurnsAround()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		// The first second brings Zappy up to speed, so the half second measured afterwards covers
		// steady running only.
		Hold(GameInput.Action.Right);
		Run(1f);
		float z = At(zappy).z;
		Run(0.5f);
		// At steady speed, half a second covers runSpeed × 0.5 along z, checked to one decimal; x
		// stays 0 because movement is confined to the z axis.
		Assert.Equal(zappy.typeData.runSpeed * 0.5f, At(zappy).z - z, 1);
		Assert.Equal(0f, At(zappy).x);
		Assert.True(zappy.facingForward);
		Hold(GameInput.Action.Right, false);
		Hold(GameInput.Action.Left);
		Run(0.5f);
		Assert.True(zappy.facingBackward);
		Assert.True(zappy.horizontalVelocity < 0);
		Hold(GameInput.Action.Left, false);
		// After Left is released, one second is long enough for the horizontal velocity to decay
		// to exactly zero.
		Run(1f);
		Assert.Equal(0f, zappy.horizontalVelocity);
	}

	[Fact]
	public void JumpRisesWhileHeldThenFallsAndLands()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		float floor = At(zappy).y;
		Hold(GameInput.Action.Jump);
		// A tenth of a second is enough to enter Jump, and holding on for 0.3 s more must lift the
		// creature over 1 unit above the floor height taken at rest.
		Run(0.1f);
		Assert.True(zappy.InState(MState.Jump));
		Run(0.3f);
		float high = At(zappy).y;
		Assert.True(high > floor + 1f);
		Hold(GameInput.Action.Jump, false);
		// After Jump is released, two seconds cover the fall, and the creature must land back
		// within 0.01 of the floor height it started from.
		Run(2f);
		Assert.True(zappy.InState(MState.Grounded));
		Assert.Equal(floor, At(zappy).y, 2);
	}

	[Fact]
	public void FallingSpeedStopsAtTerminalVelocityAndTheStickSteersInTheAir()
	{
		// Spawning 200 units up leaves three seconds of free fall, long enough for verticalForce
		// to be clamped to terminalVelocity and for airborne steering to reach airSpeed.
		Level(new Vector3(0, 200, 0), Creavure.Zappy);
		Hold(GameInput.Action.Right);
		Run(3f);
		PlayerCharacterControl zappy = Active;
		Assert.True(zappy.InState(MState.Fall));
		Assert.Equal(zappy.typeData.terminalVelocity, zappy.verticalForce);
		Assert.Equal(zappy.typeData.airSpeed, zappy.horizontalVelocity, 2);
	}

	[Fact]
	public void OnlyADropDeeperThanTheFallProtectionStartsAFall()
	{
		foreach (float drop in new[] { 0.3f, 2f })
		{
			// The step box's top is at y = drop and it spans z from -2 to 2, so running right
			// walks off its far edge and drops exactly drop units to the floor.
			Level(new Vector3(0, drop + 0.5f, 0), Creavure.Zappy);
			Box("Step", new Vector3(0, drop / 2, 0), new Vector3(1, drop, 4));
			Run(0.5f);
			PlayerCharacterControl zappy = Active;
			bool fell = false;
			Hold(GameInput.Action.Right);
			// Fifty frames are enough to run off the edge and land; fell records whether Fall was
			// seen on any single frame.
			for (int i = 0; i < 50; i++)
			{
				Run(Frame);
				fell |= zappy.InState(MState.Fall);
			}
			// With drops of 0.3 and 2, only the drop larger than fallProtectionDistance may have
			// entered Fall, and both cases must end grounded.
			Assert.Equal(drop > zappy.universalData.fallProtectionDistance, fell);
			Assert.True(zappy.InState(MState.Grounded));
		}
	}

	[Fact]
	public void CrouchingShrinksTheCreatureWhichStandsUpOnlyWithHeadroom()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		// The ceiling's underside is at y = 1 and it covers z from 2 to 6, so a crouched creature
		// fits under it but a standing one does not.
		Box("Ceiling", new Vector3(0, 1.5f, 4), new Vector3(1, 1, 4));
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Hold(GameInput.Action.Down);
		Run(0.1f);
		Assert.Equal(0.5f, zappy.characterController.height);
		Hold(GameInput.Action.Right);
		Run(1.5f);
		// After 1.5 s of crouched running the creature must be under the ceiling, somewhere
		// between z = 2 and z = 6.
		Assert.InRange(At(zappy).z, 2f, 6f);
		Hold(GameInput.Action.Down, false);
		Hold(GameInput.Action.Right, false);
		Run(0.2f);
		// Releasing Down under the ceiling must not stand the creature up, so the height stays at
		// the crouched 0.5.
		Assert.Equal(0.5f, zappy.characterController.height);
		Hold(GameInput.Action.Right);
		Run(2f);
		// Two more seconds carry it past z = 6, out from under the ceiling, where it returns to
		// the standing height of 1.5.
		Assert.Equal(1.5f, zappy.characterController.height);
	}

	[Fact]
	public void RidingAPlatformCarriesTheCreatureUntilItStepsOff()
	{
		Level(new Vector3(0, 1.5f, 0), Creavure.Zappy);
		// LevelBuilder.Platform marks the box as a platform, so a creature landing on it enters
		// MState.Platform rather than plain ground.
		GameObject platform = Box("Platform", new Vector3(0, 0.5f, 0), new Vector3(1, 1, 2), LevelBuilder.Platform);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Assert.True(zappy.InState(MState.Platform));
		for (int i = 0; i < 50; i++)
		{
			// The platform moves 0.04 per frame for 50 frames, 2 units in all, and the idle
			// creature must be carried the same 2 units to z ≈ 2.
			platform.transform.position += new Vector3(0, 0, 0.04f);
			Run(Frame);
		}
		Assert.Equal(2f, At(zappy).z, 1);
		Hold(GameInput.Action.Right);
		Run(1f);
		Assert.True(zappy.InState(MState.Grounded) && !zappy.InState(MState.Platform));
		// Stepping off must end the platform state and leave the creature's transform with no
		// parent.
		Assert.Null(zappy.characterController.transform.parent);
	}

	[Fact]
	public void ASeeSawTipsTowardTheCreatureOnItAndSettlesWhenItLeaves()
	{
		// The creature drops onto the log at z = 1.5, off its centre, so its weight should tip
		// that end down.
		Level(new Vector3(0, 2, 1.5f), Creavure.Zappy);
		GameObject log = Box("Log", new Vector3(0, 1, 0), new Vector3(1, 0.4f, 4), LevelBuilder.Platform);
		// The see-saw needs a Rigidbody on the log; making it kinematic keeps physics from moving
		// the log except through the behaviour.
		log.AddComponent<Rigidbody>().isKinematic = true;
		SeeSawLogBehaviour seeSaw = log.AddComponent<SeeSawLogBehaviour>();
		Run(1f);
		PlayerCharacterControl zappy = Active;
		Assert.Same(seeSaw, zappy.currentSeeSaw);
		// The tip angle must be at least 1 degree but must not exceed the see-saw's maxAngle.
		Assert.InRange(log.transform.localEulerAngles.x, 1f, seeSaw.maxAngle);
		Hold(GameInput.Action.Right);
		Run(1f);
		Hold(GameInput.Action.Right, false);
		Assert.Null(zappy.currentSeeSaw);
		Run(10f);
		float settled = log.transform.localEulerAngles.x;
		// Euler angles are read in the range 0 to 360, so a log settled back at level shows up
		// either just above 0 or just below 360.
		Assert.True(settled < 1f || settled > 359f);
	}

	[Fact]
	public void GrabbingALedgeHangsFromItUntilPulledUp()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Box("Block", new Vector3(0, 1.5f, 4), new Vector3(1, 3, 4));
		// The ledge trigger sits just in front of the block's face at z = 2; the grab point marks
		// where the hands go, and the climb point marks where the pull-up ends, on top of the
		// block at y = 3.
		InterLedge ledge = Trigger<WRAP_InterLedge>("Ledge", new Vector3(0, 3, 1.8f), new Vector3(1, 1, 0.6f), l =>
		{
			l.grabPointLocator = new GameObject("Grab").transform;
			l.grabPointLocator.position = new Vector3(0, 3, 1.9f);
			l.climbPointLocator = new GameObject("Climb").transform;
			l.climbPointLocator.position = new Vector3(0, 3.1f, 2.5f);
		});
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Hold(GameInput.Action.Right);
		Hold(GameInput.Action.Jump);
		Run(0.3f);
		Hold(GameInput.Action.Jump, false);
		Run(0.7f);
		Assert.True(zappy.InState(MState.Ledge));
		// While hanging, the creature sits hangHeight below and hangWidth in front of the grab
		// point (0, 3, 1.9), matched exactly.
		Assert.Equal(new Vector3(0, 3 - zappy.typeData.hangHeight, 1.9f - zappy.typeData.hangWidth), At(zappy));
		Hold(GameInput.Action.Right, false);
		Hold(GameInput.Action.Up);
		Run(0.2f);
		Hold(GameInput.Action.Up, false);
		// Up starts the pull-up; the wait covers ledgeClimbTime plus 0.3 s of margin before the
		// creature is expected to be grounded on the block top, between y = 3 and 3.2.
		Run(zappy.universalData.ledgeClimbTime + 0.3f);
		Assert.True(zappy.InState(MState.Grounded));
		Assert.InRange(At(zappy).y, 3f, 3.2f);
	}

	/// A level with a three-segment vine ahead, onto which the first creature runs and jumps (running on).
	static WRAP_VineManager OntoAVine(params Creavure[] unlocked)
	{
		// The creature runs right and jumps for 0.3 s, with Right still held when this returns, so
		// callers can release it or keep running.
		Level(new Vector3(0, 0.5f, 0), unlocked);
		WRAP_VineManager vine = Vine("Vine", null, new Vector3(0, 7, 3), 3, 2f);
		Run(0.5f);
		Hold(GameInput.Action.Right);
		Hold(GameInput.Action.Jump);
		Run(0.3f);
		Hold(GameInput.Action.Jump, false);
		Run(0.4f);
		return vine;
	}

	[Fact]
	public void GrabbingAVineSwingsWithItAndJumpingOffKicksAway()
	{
		WRAP_VineManager vine = OntoAVine(Creavure.Zappy);
		PlayerCharacterControl zappy = Active;
		Assert.True(zappy.InState(MState.Vine));
		Assert.Equal(1, vine.AttachedCount);
		Run(1f);
		Transform hand = zappy.activeVineContext.locator;
		// The hand locator of the vine context should stay between 1 and 1.6 units from the body
		// while swinging.
		Assert.InRange((hand.position - At(zappy)).magnitude, 1f, 1.6f);
		float y = At(zappy).y;
		Hold(GameInput.Action.Down);
		Run(0.5f);
		Hold(GameInput.Action.Down, false);
		// Holding Down for half a second must lower the creature by more than a unit; the message
		// carries both heights for diagnosis.
		Assert.True(At(zappy).y < y - 1f, "climbs down: " + y + " -> " + At(zappy).y);
		y = At(zappy).y;
		Hold(GameInput.Action.Up);
		Run(0.5f);
		Hold(GameInput.Action.Up, false);
		Assert.True(At(zappy).y > y + 0.5f, "climbs up: " + y + " -> " + At(zappy).y);
		// Jumping off must detach from the vine, which drops AttachedCount to 0, and must kick the
		// creature forward with positive horizontal velocity.
		Tap(GameInput.Action.Jump);
		Assert.True(zappy.InState(MState.Fall));
		Assert.Equal(0, vine.AttachedCount);
		Assert.True(zappy.horizontalVelocity > 0);
	}

	[Fact]
	public void TwoCreaturesHoldingAVineOnDifferentSegmentsBothSwingWithIt()
	{
		WRAP_VineManager vine = OntoAVine(Creavure.Bitey, Creavure.Zappy);
		PlayerCharacterControl bitey = Active;
		// Bitey climbs to the top segment; Zappy runs in and catches the one below.
		Hold(GameInput.Action.Right, false);
		Hold(GameInput.Action.Up);
		Run(1f);
		Hold(GameInput.Action.Up, false);
		// Switch moves control to Zappy, leaving Bitey hanging from the vine.
		Tap(GameInput.Action.Switch);
		PlayerCharacterControl zappy = Active;
		Hold(GameInput.Action.Right);
		for (int i = 0; i < 100 && !zappy.InState(MState.Vine); i++)
		{
			// Zappy runs right and presses Jump only once it is past z = 1.2, close enough to
			// reach the vine; the loop stops on the first frame Zappy is in Vine, or after 100
			// frames.
			Hold(GameInput.Action.Jump, At(zappy).z > 1.2f);
			Run(Frame);
		}
		Hold(GameInput.Action.Jump, false);
		// Bitey, having climbed, is on control point 0 and Zappy on control point 1, so each holds
		// a different segment.
		Assert.Equal(new[] { 0, 1 }, new[] { bitey.activeVineContext.controlPoint, zappy.activeVineContext.controlPoint });
		Run(0.6f);
		Assert.True(vine.vines[1].transform.eulerAngles.x < 350f);
		// The two segments' x angles must agree to one decimal, which shows the whole vine
		// swinging as one.
		Assert.Equal(vine.vines[0].transform.eulerAngles.x, vine.vines[1].transform.eulerAngles.x, 1);
	}

	[Fact]
	public void ClimbingWallSpikesStepsUpOneSpikeAtATime()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Box("Wall", new Vector3(0, 4, 3.5f), new Vector3(1, 8, 1));
		InterSpikeRegion region = Trigger<InterSpikeRegion>("Spikes", new Vector3(0, 4, 2.7f), new Vector3(1, 8, 0.6f));
		// Eight spikes are registered 0.9 apart, from y = 0.9 up to y = 7.2, in front of the wall
		// face.
		for (int i = 1; i <= 8; i++)
			region.RegisterSpike(Trigger<InterWallSpike>("Spike" + i, new Vector3(0, 0.9f * i, 2.6f), new Vector3(1, 0.9f, 0.6f)));
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Hold(GameInput.Action.Right);
		Hold(GameInput.Action.Jump);
		Run(0.2f);
		Hold(GameInput.Action.Jump, false);
		Hold(GameInput.Action.Right, false);
		Run(0.5f);
		Assert.True(zappy.InState(MState.Climb));
		float y = At(zappy).y;
		// While climbing, the creature's height matches the active spike's y to two decimals.
		Assert.Equal(zappy.activeSpike.position.y, y, 2);
		Hold(GameInput.Action.Up);
		Run(0.6f);
		Hold(GameInput.Action.Up, false);
		Run(0.4f);
		// One press of Up climbs exactly one spike, 0.9 units higher.
		Assert.Equal(y + 0.9f, At(zappy).y, 2);
		Tap(GameInput.Action.Jump);
		Assert.True(zappy.InState(MState.Fall));
	}

	[Fact]
	public void PokeyClimbsABareWallByPlantingItsOwnSpikes()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Pokey);
		GameObject wall = Box("Wall", new Vector3(0, 4, 3.5f), new Vector3(1, 8, 1));
		// A kinematic body on the wall is given to the spike region as climbRigidbody, which is
		// what Pokey plants its spikes against.
		Rigidbody body = wall.AddComponent<Rigidbody>();
		body.isKinematic = true;
		// The region starts with no registered spikes, so any spikes counted later were planted by
		// Pokey.
		InterSpikeRegion region = Trigger<InterSpikeRegion>("Spikes", new Vector3(0, 4, 2.7f), new Vector3(1, 8, 0.6f), r => r.climbRigidbody = body);
		Run(0.5f);
		PlayerCharacterControl pokey = Active;
		Hold(GameInput.Action.Right);
		Hold(GameInput.Action.Jump);
		Run(0.2f);
		Hold(GameInput.Action.Jump, false);
		Hold(GameInput.Action.Right, false);
		Run(1f);
		Assert.True(pokey.InState(MState.Climb));
		Assert.Equal(2, region.SpikeCount);
		// Two spikes have been planted, and the active one sits 0.9 above the creature's position.
		Assert.Equal(At(pokey).y + 0.9f, pokey.activeSpike.position.y, 2);
	}

	[Fact]
	public void BiteyHangsFromABitePointAndItsTailBecomesAVine()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Bitey);
		// The stem locator at y = 4 is the point Bitey bites onto; the trigger box around it is
		// the zone that allows the bite.
		InterBitePoint fruit = Trigger<WRAP_InterBitePoint>("Fruit", new Vector3(0, 3.5f, 1.5f), new Vector3(1, 1, 1), b =>
		{
			b.bitePointLocator = new GameObject("Stem").transform;
			b.bitePointLocator.position = new Vector3(0, 4, 1.5f);
		});
		Run(0.5f);
		BiteyCharacterControl bitey = (BiteyCharacterControl) Active;
		Hold(GameInput.Action.Right);
		Hold(GameInput.Action.Jump);
		Run(0.3f);
		Hold(GameInput.Action.Jump, false);
		Hold(GameInput.Action.Right, false);
		Run(0.3f);
		Assert.True(bitey.InState(MState.Bite));
		// Bitey hangs with its transform one controller height below the stem, at y = 4 − height,
		// matched exactly.
		Assert.Equal(new Vector3(0, 4 - bitey.characterController.height, 1.5f), At(bitey));
		// While Bitey hangs, its tailVineManager is enabled so the tail acts as a vine; dropping
		// with Down disables it again.
		Assert.True(bitey.tailVineManager.enabled);
		Hold(GameInput.Action.Down);
		Run(0.1f);
		Assert.True(bitey.InState(MState.Fall));
		Assert.False(bitey.tailVineManager.enabled);
	}

	[Fact]
	public void GlideyGlidesOnASecondJumpPressAndFallsSlowly()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Glidey);
		Run(0.5f);
		PlayerCharacterControl glidey = Active;
		Hold(GameInput.Action.Right);
		Hold(GameInput.Action.Jump);
		Run(0.3f);
		Hold(GameInput.Action.Jump, false);
		Run(0.1f);
		// A second press of Jump while airborne, 0.1 s after the first was released, is what
		// starts the glide.
		Hold(GameInput.Action.Jump);
		Run(0.6f);
		Assert.True(glidey.InState(MState.Glide));
		// While gliding, verticalForce must stay between −5 and 0, a slow descent.
		Assert.InRange(glidey.verticalForce, -5f, 0f);
		Hold(GameInput.Action.Jump, false);
		Run(3f);
		Assert.True(glidey.InState(MState.Grounded));
	}

	[Fact]
	public void GlideyCarriesThePartnerUntilSpecialIsPressedAgain()
	{
		// Both default player slots are set, so Glidey starts active and Zappy inactive.
		LevelManager level = Level(new Vector3(0, 0.5f, 0), Creavure.Glidey, Creavure.Zappy);
		level.level.defaultPlayerOne = Creavure.Glidey;
		level.level.defaultPlayerTwo = Creavure.Zappy;
		Run(0.5f);
		PlayerCharacterControl glidey = Active;
		InterPlayer zappy = LevelManager.Instance.InactivePlayer;
		// Glidey walks left for 0.4 s, toward Zappy, who spawned behind it, before Special couples
		// them.
		Hold(GameInput.Action.Left);
		Run(0.4f);
		Hold(GameInput.Action.Left, false);
		Hold(GameInput.Action.Special);
		Run(0.1f);
		Hold(GameInput.Action.Special, false);
		Assert.True(glidey.InState(MState.Coupled));
		// While carrying, Zappy's player object is deactivated and Glidey's controller doubles to
		// 2 × DEFAULT_HEIGHT.
		Assert.False(zappy.gameObject.active);
		Assert.Equal(2 * PlayerCharacterControl.DEFAULT_HEIGHT, glidey.characterController.height);
		Hold(GameInput.Action.Right);
		Run(0.5f);
		Hold(GameInput.Action.Right, false);
		// Zappy's control is moved along with Glidey, so both report the same position.
		Assert.Equal(At(glidey), At(zappy.CurrentControl));
		Tap(GameInput.Action.Switch);
		// Switch does not hand control to the carried partner; Glidey's player stays active.
		Assert.Same(glidey.playerObject, LevelManager.Instance.ActivePlayer);
		Tap(GameInput.Action.Special);
		Run(0.5f);
		Assert.False(glidey.InState(MState.Coupled));
		Assert.True(zappy.gameObject.active);
		Assert.Equal(PlayerCharacterControl.DEFAULT_HEIGHT, glidey.characterController.height);
	}

	[Fact]
	public void RollyRollsSmallWithItsAttackArmedAndTakesNoDamage()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Rolly);
		Run(0.5f);
		RollyCharacterControl rolly = (RollyCharacterControl) Active;
		// Special toggles rolling: the first tap starts a roll on the ground, and the second stops
		// it.
		Tap(GameInput.Action.Special);
		Assert.True(rolly.InState(MState.Roll) && rolly.InState(MState.Grounded));
		Assert.Equal(0.5f, rolly.characterController.height);
		// While rolling, the controller shrinks to 0.5 and ShouldTakeDamage is false.
		Assert.False(rolly.ShouldTakeDamage);
		Hold(GameInput.Action.Right);
		Run(1f);
		// After a second of rolling at speed, the attack zone is on.
		Assert.True(rolly.attackZone.active);
		Hold(GameInput.Action.Right, false);
		Tap(GameInput.Action.Special);
		Run(0.5f);
		Assert.False(rolly.InState(MState.Roll));
		Assert.Equal(1.5f, rolly.characterController.height);
	}

	[Fact]
	public void SpecialAttacksForTheAttackDuration()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Assert.False(zappy.attackZone.active);
		Tap(GameInput.Action.Special);
		// The attack zone turns on attackOffsetSeconds after Special; the extra 0.02 s gives a
		// frame of margin past that point.
		Run(zappy.typeData.attackOffsetSeconds + 0.02f);
		Assert.True(zappy.attackZone.active);
		Assert.True(Playing(zappy, "Attack"));
		// After a further attackDurationSeconds, both the zone and the attacking flag are off.
		Run(zappy.typeData.attackDurationSeconds);
		Assert.False(zappy.attackZone.active);
		Assert.False(zappy.attacking);
	}

	/// <summary>
	/// Reports whether any AudioSource on the component's object is playing a clip with the given
	/// name.
	/// </summary>
	static bool Playing(Component c, string clip)
	{
		foreach (AudioSource s in c.GetComponents<AudioSource>())
			if (s.isPlaying && s.clip.name == clip) return true;
		return false;
	}

	[Fact]
	public void SwitchHandsInputAndCameraToTheOtherCreature()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Bitey, Creavure.Zappy);
		Run(0.5f);
		InterPlayer first = LevelManager.Instance.ActivePlayer, second = LevelManager.Instance.InactivePlayer;
		Tap(GameInput.Action.Switch);
		Assert.Same(second, LevelManager.Instance.ActivePlayer);
		Assert.Same(second.CameraTarget, CameraControl.Main.Target);
		// Both z values are taken after the switch, so the comparison shows that only the newly
		// active creature responds to input.
		float z1 = At(first.CurrentControl).z, z2 = At(second.CurrentControl).z;
		Hold(GameInput.Action.Left);
		Run(0.5f);
		Assert.Equal(z1, At(first.CurrentControl).z, 3);
		// The inactive first creature must not move at all, while the second moves more than a
		// unit to the left.
		Assert.True(At(second.CurrentControl).z < z2 - 1);
	}

	[Fact]
	public void SubstitutingAtACompleteCheckpointSwapsInTheNextFreeCreature()
	{
		// Three creatures are unlocked but only two are in play, which leaves Rolly free to be
		// substituted in.
		Level(new Vector3(0, 0.5f, 0), Creavure.Bitey, Creavure.Zappy, Creavure.Rolly);
		Run(0.5f);
		InterPlayer player = LevelManager.Instance.ActivePlayer;
		Assert.Equal(Creavure.Bitey, player.CurrentCreavure);
		Tap(GameInput.Action.Substitute);
		// Substitute replaces the active player's Bitey with Rolly in place; the new control
		// object is active and lands grounded.
		Assert.Equal(Creavure.Rolly, player.CurrentCreavure);
		Assert.True(player.CurrentControl.gameObject.active);
		Run(1f);
		Assert.True(player.CurrentControl.InState(MState.Grounded));
	}

	[Fact]
	public void StandingStillStartsAnIdleFlavourAndWalkingSoundsFootsteps()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		// Only the Happy animation is offered, so whichever idle flavour is picked must be Happy.
		zappy.idleAnimations = new[] { AnimType.Happy };
		// Each step advances 0.2 s, and the loop gives up after 205 steps, about 41 s of standing
		// still.
		for (int i = 0; i < 205 && !zappy.IdleFlavorPlaying; i++) Engine.Step(0.2f);
		Assert.True(zappy.IdleFlavorPlaying);
		Assert.Equal(AnimType.Happy, zappy.idleFlavor);
		// The idle flavour Happy is expected to be playing the clip named Dance.
		Assert.True(Playing(zappy, "Dance"));
		Hold(GameInput.Action.Right);
		Run(0.2f);
		Assert.False(zappy.IdleFlavorPlaying);
		bool left = false, right = false;
		// Forty frames of walking must include at least one frame playing the Left clip and one
		// playing the Right clip.
		for (int i = 0; i < 40; i++)
		{
			Run(Frame);
			left |= Playing(zappy, "Left");
			right |= Playing(zappy, "Right");
		}
		Assert.True(left && right);
	}

	[Fact]
	public void TheCameraFollowsTheActiveCreatureWithTheFramingOfItsZone()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		// The camera zone covers z from 15 to 25 and sets a distance of 30 and a vertical screen
		// offset of 2.
		Trigger<WRAP_CameraZone>("Zone", new Vector3(0, 2, 20), new Vector3(1, 6, 10), zone => { zone.distance = 30; zone.yScreenSpaceOffset = 2; });
		Run(4f);
		Transform cam = CameraControl.Main.transform;
		PlayerCharacterControl zappy = Active;
		// The camera leads the creature along z by the aspect ratio times directionalCameraOffset.
		float lead = CameraControl.Main.camera.aspect * CameraControl.Main.directionalCameraOffset;
		// Outside any zone, the camera's x distance is defaultGlobalCameraZoom.
		Assert.Equal(CameraControl.defaultGlobalCameraZoom, cam.position.x, 1);
		Assert.Equal(At(zappy).z + lead, cam.position.z, 0);
		Hold(GameInput.Action.Right);
		Run(3.5f);
		Hold(GameInput.Action.Right, false);
		Run(6f);
		// Inside the zone, the camera is lifted by tan(7.5°) × 30 ≈ 3.95 plus the zone offset of 2
		// above the creature, at x = 30.
		float lift = Mathf.Tan(7.5f * Mathf.Deg2Rad) * 30;
		Assert.InRange(At(zappy).z, 15f, 25f);
		Assert.Equal(30f, cam.position.x, 1);
		Assert.Equal(At(zappy).y + lift + 2, cam.position.y, 1);
		Assert.Equal(At(zappy).z + lead, cam.position.z, 0);
	}

	// The rules of the strategy machine and of the combined states.

	[Fact]
	public void RollWrapsOnlyFallGroundPlatformOrGrabbedAndKeepsRollingAsTheInnerStateChanges()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Rolly);
		// The box's top is at y = −2.5 and it spans z from 100 to 110, catching a creature dropped
		// just before it.
		Box("Below", new Vector3(0, -3, 105), new Vector3(1, 1, 10));
		Run(0.5f);
		RollyCharacterControl rolly = (RollyCharacterControl) Active;
		Hold(GameInput.Action.Jump);
		Run(0.1f);
		Hold(GameInput.Action.Jump, false);
		Tap(GameInput.Action.Special);
		// Special pressed during a jump must not start a roll, because the roll only wraps
		// falling, ground, platform or grabbed states.
		Assert.True(rolly.InState(MState.Jump));
		Assert.False(rolly.InState(MState.Roll));
		Run(2f);
		Tap(GameInput.Action.Special);
		Assert.True(rolly.InState(MState.Roll | MState.Grounded));
		// While rolling, logicStrategy is a RollDecorator, which accepts the grabbed strategy but
		// not the jump strategy.
		RollDecorator roll = (RollDecorator) rolly.logicStrategy;
		Assert.False(roll.CanEncapsulate(rolly.jumpStrategy));
		Assert.True(roll.CanEncapsulate(GrabbedLogicStrategy<RollyCharacterControl>.Instance));

		// HaltTo moves Rolly to z = 99, off the level floor; running right then takes it off the
		// edge and onto the lower box.
		rolly.HaltTo(new Vector3(0, 0.1f, 99));
		Hold(GameInput.Action.Right);
		Run(0.5f);
		// The same decorator instance stays in place while the state inside it changes from ground
		// to fall and back.
		Assert.Same(roll, rolly.logicStrategy);
		Assert.True(rolly.InState(MState.Roll) && rolly.InState(MState.Fall));
		Hold(GameInput.Action.Right, false);
		Run(2f);
		Assert.Same(roll, rolly.logicStrategy);
		Assert.True(rolly.InState(MState.Roll) && rolly.InState(MState.Grounded));
	}

	[Fact]
	public void OnlyAnAirborneCreatureTakesAZoneTransition()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		// The ledge trigger spans z from 2 to 6, and its grab point is the trigger's own
		// transform.
		Trigger<WRAP_InterLedge>("Ledge", new Vector3(0, 1, 4), new Vector3(1, 2, 4), l => l.grabPointLocator = l.transform);
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Hold(GameInput.Action.Right);
		Run(0.8f);
		// Walking into the zone only sets inLedgeZone; the creature must stay grounded until it
		// jumps, after which it takes the ledge.
		Assert.True(zappy.states.currentState.inLedgeZone);
		Assert.True(zappy.InState(MState.Grounded));
		Hold(GameInput.Action.Jump);
		Run(0.1f);
		Assert.True(zappy.InState(MState.Ledge));
	}

	[Fact]
	public void ActiveStatesCombineAbilitiesByAndZonesByOrAndFactorsByProduct()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		Run(0.2f);
		PlayerCharacterControl zappy = Active;
		CreavureStateManager states = zappy.states;
		// Mud and shallow water each scale drag, the ledge and vine zones set flags, and Stunned
		// lasts 0.5 s.
		states.ActivateState(CState.EMud);
		states.ActivateState(CState.EShallowWater);
		states.ActivateState(CState.ELedge);
		states.ActivateState(CState.EVine);
		states.ActivateState(CState.Stunned, 0.5f);
		CreavureData now = states.currentState;
		// Both drag factors of 0.5 multiply to 0.25; zone flags are combined by OR, and abilities
		// by AND, so the stun disables jumping and running.
		Assert.Equal(0.25f, now.drag);
		Assert.True(now.inLedgeZone && now.inVineZone);
		Assert.False(now.canJump || now.canRun);
		Assert.True(now.canClimb);

		Run(0.6f);
		// After 0.6 s the 0.5 s stun has expired, so jumping is allowed again.
		Assert.True(states.currentState.canJump);
		zappy.typeData.immuneToWater = true;
		// With immuneToWater set, recomputing states drops the water's factor, leaving mud's 0.5;
		// clearing environment effects then removes the zone flags and brings drag back to 1.
		states.OnStateChange();
		Assert.Equal(0.5f, states.currentState.drag);
		states.ClearEnvironmentEffects();
		Assert.False(states.currentState.inLedgeZone);
		Assert.Equal(1f, states.currentState.drag);
	}

	// The menus that run with a level (C3, C8, C9, C13) and the level's exit (D21).

	static readonly Font TextFont = new Font { material = new Material(Shader.Find("Text")) };

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Every child is offset by −1 along its parent's local z.
		go.transform.localPosition = new Vector3(0, 0, -1);
		return go;
	}

	/// A clickable quad widget, centred across its root at the given height (in parts of the screen).
	static UIWidget Button(Transform parent, string name, float y)
	{
		GameObject go = Child(parent, name);
		// The mesh renderer and box collider give the widget something to draw and something for
		// Click's mouse press to hit.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("UI"));
		go.AddComponent<BoxCollider>();
		UIWidget widget = go.AddComponent<UIWidget>();
		// Positions and scales are fractions of the screen: x = 0.5 centres the widget, and each
		// widget is 0.2 wide and 0.05 tall.
		widget.Position = new Vector2(0.5f, y);
		widget.Scale = new Vector2(0.2f, 0.05f);
		return widget;
	}

	static UILabel Label(Transform parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<GUIText>().font = TextFont;
		return go.AddComponent<UILabel>();
	}

	static UIRoot Root(Transform parent)
	{
		GameObject go = new GameObject("UIRoot");
		// The object stays inactive while guiCam is assigned, so UIRoot's Awake and OnEnable run
		// only once the camera is in place.
		go.active = false;
		go.transform.parent = parent;
		UIRoot root = go.AddComponent<UIRoot>();
		root.guiCam = Child(go.transform, "GUICamera").AddComponent<Camera>();
		go.active = true;
		return root;
	}

	/// Lets a newly shown widget take its place for a frame, then presses and releases the mouse over it.
	static void Click(UIWidget widget)
	{
		// The first frame lets the widget lay itself out; the press and release each get their own
		// frame so both edges of the click are seen.
		Engine.Step(Frame);
		// The widget's world position is converted to a screen point through its root's GUI
		// camera, so the click lands on it.
		UnityEngine.Input.SetMousePosition(widget.Root.GUICamera.WorldToScreenPoint(widget.transform.position));
		UnityEngine.Input.SetMouseButton(0, true);
		Engine.Step(Frame);
		UnityEngine.Input.SetMouseButton(0, false);
		Engine.Step(Frame);
	}

	/// The level's HUD as its scene holds it: the essence counter, and the pause menu over its UI root with the pause
	/// buttons, the options screen and the level complete screen.
	internal static PauseMenu Hud()
	{
		GameObject counter = new GameObject("Counter");
		// The counter is kept inactive until all its icons and labels are assigned, for the same
		// reason as in Root.
		counter.active = false;
		EssenceAndMoteCounter essence = counter.AddComponent<EssenceAndMoteCounter>();
		essence.BubbleBackground = Button(counter.transform, "Bubble", 0.9f);
		essence.EssenceIcon = Button(counter.transform, "Essence", 0.9f);
		essence.MoteIcon = Button(counter.transform, "Mote", 0.9f);
		essence.EssenceCountText = Label(counter.transform, "Essences");
		essence.MoteCountText = Label(counter.transform, "Motes");
		counter.active = true;

		GameObject go = new GameObject("PauseMenu");
		go.tag = "PauseMenu";
		UIRoot root = Root(go.transform);
		GameObject buttons = Child(root.transform, "PauseButtons");
		UIWidget resume = Button(buttons.transform, "Resume", 0.6f), options = Button(buttons.transform, "Options", 0.5f);
		UIWidget quit = Button(buttons.transform, "Quit", 0.4f), skip = Button(buttons.transform, "Skip", 0.3f);
		GameObject complete = Child(root.transform, "LevelComplete");
		LevelCompleteMenu summary = complete.AddComponent<LevelCompleteMenu>();
		summary.theRoot = root;
		summary.continueButton = Button(complete.transform, "Continue", 0.3f);
		summary.mainMenuButton = Button(complete.transform, "MainMenu", 0.2f);
		// These labels are assigned to LevelCompleteMenu fields through Set, by field name.
		foreach (string label in new[] { "prevBestTime", "levelTime", "prevBestEssences", "levelEssences", "levelSummary", "levelMotes", "prevBestMotes" })
			Set(summary, label, Label(complete.transform, label));
		// PauseMenu is added only while its object is inactive and is activated after all fields
		// are set.
		go.active = false;
		PauseMenu menu = go.AddComponent<PauseMenu>();
		menu.root = root;
		menu.cam = root.guiCam;
		// startMenuLevel is the level the Quit button hands to LoadingMenu, as the pause test
		// checks.
		menu.startMenuLevel = new CreavuresLevel { name = "StartMenu", sceneName = "StartMenu" };
		menu.PauseButtons = buttons;
		menu.OptionsScreen = Child(root.transform, "Options");
		menu.LevelCompleteScreen = complete;
		menu.resumeButton = resume;
		menu.optionsButton = options;
		menu.quitButton = quit;
		menu.skipCutsceneButton = skip;
		go.active = true;
		return menu;
	}

	[Fact]
	public void PauseStopsPlayAndItsButtonsResumeOpenTheOptionsSkipTheCutsceneAndQuit()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		PauseMenu menu = Hud();
		Run(0.5f);
		PlayerCharacterControl zappy = Active;
		Tap(GameInput.Action.Pause);
		Assert.True(menu.Paused && menu.root.gameObject.active && menu.resumeButton.gameObject.active);
		Assert.False(menu.skipCutsceneButton.gameObject.active);
		// Pausing sets Time.timeScale to 0, so holding Right for half a second must leave the
		// creature exactly where it was.
		Assert.Equal(0f, Time.timeScale);
		float z = At(zappy).z;
		Hold(GameInput.Action.Right);
		Run(0.5f);
		Assert.Equal(z, At(zappy).z);
		Click(menu.resumeButton);
		Assert.False(menu.Paused || menu.root.gameObject.active);
		Run(0.5f);
		Assert.True(At(zappy).z > z + 1);
		Hold(GameInput.Action.Right, false);

		Tap(GameInput.Action.Pause);
		Click(menu.optionsButton);
		Assert.True(menu.OptionsScreen.active);
		Assert.False(menu.PauseButtons.active);
		// Opening the options screen records the pause buttons as the menu to go back to.
		Assert.Same(menu.PauseButtons, OptionsMenu.s_BackMenu);
		Tap(GameInput.Action.Pause);
		Assert.False(menu.Paused);

		// The cutscene needs a FullscreenFade on the main camera; it runs for 10 s, so it is still
		// playing when the pause menu offers Skip.
		Camera.main.gameObject.AddComponent<FullscreenFade>();
		FMVBehaviour fmv = CutsceneAndEffectsTests.Cutscene(new AnimationClip("Intro", 10f), new GameObject("Anchor"));
		fmv.gameObject.SetActive(true);
		fmv.StartFMV();
		Run(1.5f);
		Assert.True(LevelManager.Instance.FmvRunning);
		Tap(GameInput.Action.Pause);
		Assert.True(menu.skipCutsceneButton.gameObject.active);
		Click(menu.skipCutsceneButton);
		Assert.False(menu.Paused);
		Run(1.5f);
		Assert.False(LevelManager.Instance.FmvRunning);
		Tap(GameInput.Action.Pause);
		Click(menu.quitButton);
		// Quitting restores timeScale to 1 before the loading scene starts, with the start menu
		// level queued.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("LoadingMenu", Application.loadedLevelName);
		Assert.Same(menu.startMenuLevel, LoadingMenu.LevelToLoad);
	}

	[Fact]
	public void ReachingTheExitUnlocksTheNextLevelAndLoadsIt()
	{
		LevelManager manager = Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		CreavuresLevel next = manager.level.nextLevel = new CreavuresLevel { name = "Level2", sceneName = "level2" };
		manager.level.showsLevelSummaryScreenOnFinish = false;
		// The next level is locked first, so the unlock checked at the end can only come from
		// reaching the exit.
		PrefsDB.SetLevelUnlocked(next, false);
		// transitionWaitTime is 1, so the scene has not changed 1.5 s in, and the loading scene is
		// up one second later.
		Gate<LevelExit>("Exit", new Vector3(0, 1, 5), e => e.transitionWaitTime = 1);
		Run(0.5f);
		Hold(GameInput.Action.Right);
		Run(1.5f);
		Assert.Equal("", Application.loadedLevelName);
		Run(1f);
		Assert.Equal("LoadingMenu", Application.loadedLevelName);
		Assert.Equal("level2", LoadingMenu.LevelString);
		Assert.True(PrefsDB.GetLevelUnlocked(next));
	}

	[Fact]
	public void LevelCompleteShowsTheRunAndTheBestThenContinuesToTheNextLevel()
	{
		PrefsDB.GameDifficulty = Difficulty.Medium;
		LevelManager manager = Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		CreavuresLevel next = manager.level.nextLevel = new CreavuresLevel { name = "Level2", sceneName = "level2" };
		// A previous best of 125.7 s is stored, which the summary must show as "2:5", truncated to
		// whole seconds.
		PrefsDB.SetLevelPlayTime(Difficulty.Medium, manager.level, 125.7f);
		PauseMenu menu = Hud();
		Gate<LevelExit>("Exit", new Vector3(0, 1, 5), e => e.transitionWaitTime = 0);
		Run(0.5f);
		Hold(GameInput.Action.Right);
		Run(1.5f);
		Hold(GameInput.Action.Right, false);
		Assert.True(menu.Paused && menu.LevelCompleteScreen.active);
		Assert.False(menu.PauseButtons.active);
		LevelCompleteMenu summary = menu.LevelCompleteScreen.GetComponent<LevelCompleteMenu>();
		Assert.Equal("2:5", summary.prevBestTime.Text);
		// This run is under a minute, so its time shows as "0:" followed by the whole seconds.
		Assert.Equal("0:" + (int) manager.LevelCompleteTime, summary.levelTime.Text);
		// The faster run replaces the stored best time for Medium difficulty.
		Assert.Equal(manager.LevelCompleteTime, PrefsDB.GetLevelPlayTime(Difficulty.Medium, manager.level));
		// While the level complete screen is up, Pause does not close it; only Continue leaves it.
		Tap(GameInput.Action.Pause);
		Assert.True(menu.Paused);
		Click(summary.continueButton);
		Assert.Equal(1f, Time.timeScale);
		Run(Frame);
		Assert.Equal("LoadingMenu", Application.loadedLevelName);
		Assert.Equal("level2", LoadingMenu.LevelString);
		Assert.True(PrefsDB.GetLevelUnlocked(next));
	}

	[Fact]
	public void ObjectsStayOnlyAtTheDifficultiesTheyAreMeantFor()
	{
		foreach (Difficulty d in new[] { Difficulty.Easy, Difficulty.Hard })
		{
			PrefsDB.GameDifficulty = d;
			Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
			// Help is turned off for Medium and Hard, and Rock for Easy, so Easy keeps only Help
			// and Hard keeps only Rock.
			DifficultyBehaviour help = Box("Help", new Vector3(0, 3, 3), Vector3.one).AddComponent<DifficultyBehaviour>();
			help.activeInMedium = help.activeInHard = false;
			DifficultyBehaviour rock = Box("Rock", new Vector3(0, 3, 6), Vector3.one).AddComponent<DifficultyBehaviour>();
			rock.activeInEasy = false;
			Run(0.1f);
			Assert.Equal(d == Difficulty.Easy, help.gameObject.active);
			Assert.Equal(d == Difficulty.Hard, rock.gameObject.active);
		}
	}

	[Fact]
	public void ResumeStartsTheSavedLevelAtItsLastCheckpoint()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		// Passing this checkpoint saves the game with "bridge" as its last checkpoint.
		Gate<Checkpoint>("Bridge", new Vector3(0, 1, 5), c => { c.checkpointId = "bridge"; c.twoCreavure = true; });
		Run(0.5f);
		Hold(GameInput.Action.Right);
		Run(1.5f);
		Hold(GameInput.Action.Right, false);
		Assert.True(PrefsDB.HasSave);
		Assert.Equal("bridge", PrefsDB.LastCheckpoint);

		// The title scene's resume menu, the loading scene and the saved level, each built when it loads.
		CreavuresLevel saved = new CreavuresLevel { name = "Level1", sceneName = "level1" };
		// Reset clears the engine; LevelBuilder is then called with each scene's name as it loads,
		// building the loading menu or the saved level on demand.
		Engine.Reset();
		Engine.LevelBuilder = name =>
		{
			if (name == "LoadingMenu") Loading(saved);
			if (name == "level1")
			{
				Scene(saved, new Vector3(0, 0.5f, 0));
				Gate<Checkpoint>("Bridge", new Vector3(0, 1, 5), c => c.checkpointId = "bridge");
			}
		};
		// A null parent puts the title screen's root at the top of the scene.
		UIRoot root = Root(null);
		ResumeNewGameMenu title = Child(root.transform, "Menu").AddComponent<ResumeNewGameMenu>();
		title.theRoot = root;
		title.resumeButton = Button(title.transform, "Resume", 0.5f);
		Click(title.resumeButton);
		Assert.Equal("LoadingMenu", Application.loadedLevelName);
		// Three and a half seconds gives the loading scene time to load level1.
		Run(3.5f);
		Assert.Equal("level1", Application.loadedLevelName);
		Run(0.5f);
		// The player restarts at the bridge checkpoint at z = 5, and that checkpoint is recorded
		// on the active player.
		Assert.Equal(5f, At(Active).z, 2);
		Assert.Equal("bridge", LevelManager.Instance.ActivePlayer.checkpoint.checkpointId);
	}

	/// The loading scene as it holds its menu: the creature pictures, the texts and the progress bar.
	static void Loading(params CreavuresLevel[] levels)
	{
		UIRoot root = Root(null);
		GameObject go = Child(root.transform, "LoadingMenu");
		// The menu object is activated only after every picture, text and the progress bar is
		// assigned.
		go.active = false;
		LoadingMenu menu = go.AddComponent<LoadingMenu>();
		menu.theRoot = root;
		menu.AllTheLevels = levels;
		foreach (string name in new[] { "Bitey", "Pokey", "Rolly", "Glidey", "Zappy" })
		{
			// Each creature gets an object and a matching image object, assigned through Set by
			// field name.
			Set(menu, name, Child(go.transform, name));
			Set(menu, name + "Image", Child(go.transform, name + "Image"));
		}
		menu.ProgressBar = Button(go.transform, "Progress", 0.1f);
		menu.WorldText = Label(go.transform, "WorldText");
		menu.LevelText = Label(go.transform, "LevelText");
		go.active = true;
	}
}
