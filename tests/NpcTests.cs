using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// NPCs and bosses (D28-D35) in code-built levels.
public class NpcTests
{
	/// A level manager at a difficulty, as the scene holds one, and a floor along z.
	static LevelManager Level(Difficulty difficulty)
	{
		Engine.Reset();
		Support.UseBasePath("http://127.0.0.1:1/");
		PrefsDB.GameDifficulty = difficulty;
		GameObject go = new GameObject("LevelManager");
		go.SetActive(false);
		LevelManager manager = go.AddComponent<LevelManager>();
		manager.level = new CreavuresLevel();
		go.SetActive(true);
		GameObject floor = new GameObject("floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(4, 1, 200);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		return manager;
	}

	/// A clip of the given length carrying signals to the animation callback router at the given times.
	static AnimationClip Clip(string name, float length, WrapMode wrap, params (float time, string signal)[] signals)
	{
		AnimationClip clip = new AnimationClip(name, length);
		clip.wrapMode = wrap;
		foreach ((float time, string signal) in signals)
			clip.AddEvent(new AnimationEvent { time = time, functionName = "Signal", stringParameter = signal });
		return clip;
	}

	static CreavureAnimation Anim(AnimType type, AnimationClip clip)
	{
		CreavureAnimation a = new CreavureAnimation();
		typeof(CreavureAnimation).GetField("_type", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(a, type);
		typeof(CreavureAnimation).GetField("_clip", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(a, clip);
		return a;
	}

	/// An NPC standing at a place, with its controller, animations (one looping clip a type unless given), callback router
	/// and a stunner effector; configure runs before it wakes.
	static T Npc<T>(Vector3 at, Action<T> configure, params CreavureAnimation[] animations) where T : NuevoNPCControl
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<CharacterController>().height = 1;
		go.AddComponent<Animation>();
		CharacterAnimationManager manager = go.AddComponent<CharacterAnimationManager>();
		typeof(CharacterAnimationManager).GetField("animations", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, animations);
		go.AddComponent<AnimationCallbackRouter>();
		T npc = go.AddComponent<T>();
		npc.skinnedMesh = go.AddComponent<SkinnedMeshRenderer>();
		npc.skinnedMesh.material = new Material(Shader.Find("Diffuse"));
		npc.npcType = new NpcType();
		GameObject effector = new GameObject("effector");
		effector.transform.parent = go.transform;
		effector.transform.localPosition = Vector3.zero;
		effector.AddComponent<BoxCollider>().isTrigger = true;
		Stunner stunner = effector.AddComponent<Stunner>();
		stunner.controller = npc;
		npc.effector = stunner;
		configure(npc);
		go.SetActive(true);
		return npc;
	}

	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.02f)
			Engine.Step(0.02f);
	}

	[Fact]
	public void D28_PatrolWalksItsWaypoints()
	{
		Level(Difficulty.Medium);
		WaypointBehaviour a = new GameObject("a").AddComponent<WaypointBehaviour>();
		a.transform.position = new Vector3(0, 0.6f, 0);
		WaypointBehaviour b = new GameObject("b").AddComponent<WaypointBehaviour>();
		b.transform.position = new Vector3(0, 0.6f, 6);
		PatrolNPCControl npc = Npc<PatrolNPCControl>(new Vector3(0, 0.6f, 1), n => n.waypoints = new[] { a, b });
		Run(0.1f);
		Console.WriteLine(npc.logicStrategy + " " + npc.goal.Motion + " " + npc.position + " " + npc.movement);
		Run(3f);
		Console.WriteLine(npc.logicStrategy + " " + npc.goal.Motion + " " + npc.position + " " + npc.movement);
		Run(3f);
		Console.WriteLine(npc.logicStrategy + " " + npc.goal.Motion + " " + npc.position + " " + npc.movement);
	}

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
		Level(Difficulty.Medium);
		GameObject rock = new GameObject("rock");
		rock.layer = 9;
		rock.AddComponent<BoxCollider>().size = new Vector3(2, 4, 4);
		rock.transform.position = new Vector3(0, 2, 10);
		Transform core = new GameObject("core").transform;
		core.position = new Vector3(0, -5, 10);
		SurfaceCrawler crawler = null;
		NpcController surface = Crawler<SurfaceCrawler>(new Vector3(0, 4.6f, 9), c => { crawler = c; c.crawlOn = core; });
		NpcController wall = Crawler<WallCrawler>(new Vector3(0, 3, 4), c => { });

		Run(2f);
		Assert.Equal(MovementMode.Climb, surface.SelectedMove);
		Assert.InRange(surface.transform.position.z, 10.8f, 11.2f);
		Assert.Equal(0.6f, surface.transform.position.y - 4, 1);
		Assert.Equal(MovementMode.Idle, wall.SelectedMove);
		Assert.True(wall.IsGrounded);
		Assert.Equal(0.6f, wall.transform.position.y, 1);
		Assert.Equal(4f, wall.transform.position.z, 3);

		Run(2f);
		Assert.True(crawler.direction.z < 0);
		Assert.InRange(surface.transform.position.z, 11f, 12.2f);
		Assert.Equal(0.6f, surface.transform.position.y - 4, 1);
	}

	static void SetCowerTime(NuevoNPCControl npc, float seconds)
	{
		typeof(NuevoNPCControl).GetField("cowerTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(npc, seconds);
	}

	[Theory]
	[InlineData(Difficulty.Easy, 25f)]
	[InlineData(Difficulty.Medium, 15f)]
	[InlineData(Difficulty.Hard, 5f)]
	public void HitFlinchesThenCowersForLongerOnEasierDifficultiesThenPatrols(Difficulty difficulty, float cower)
	{
		Level(difficulty);
		WaypointBehaviour a = new GameObject("a").AddComponent<WaypointBehaviour>();
		a.transform.position = new Vector3(0, 0.6f, 0);
		PatrolNPCControl npc = Npc<PatrolNPCControl>(new Vector3(0, 0.6f, 1), n => { n.waypoints = new[] { a }; SetCowerTime(n, 5); },
			Anim(AnimType.Cower, Clip("cower", 1, WrapMode.Loop)));
		Run(0.1f);
		Assert.Equal(cower, npc.CowerTime);
		npc.WasAttacked(null);
		Assert.IsType<HitLogicStrategy<NuevoNPCControl>>(npc.logicStrategy);
		Assert.False(npc.effector.Active);
		Run(0.4f);
		Assert.IsType<CowerLogicStrategy<NuevoNPCControl>>(npc.logicStrategy);
		Run(cower - 0.5f);
		Assert.IsType<CowerLogicStrategy<NuevoNPCControl>>(npc.logicStrategy);
		Run(0.6f);
		Assert.IsType<PatrolLogicStrategy<PatrolNPCControl>>(npc.logicStrategy);
		Assert.True(npc.effector.Active);
	}
}
