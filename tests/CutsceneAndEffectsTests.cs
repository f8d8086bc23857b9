/*
 * These tests build scenes in code with the Engine and LevelBuilder helpers and advance them with
 * Engine.Step, Run and RunUntil. They check lightning arcs drawn through a shared trail renderer,
 * a fullscreen fade, a mesh blending between shapes on an animation event, cutscenes and their
 * responders, the partner locator arrow, hit feedback, and an intro cutscene that stops the music
 * and loads the next level. Each test begins with Engine.Reset or Level, so each starts from a
 * fresh scene. Objects whose components need their fields before start-up are built inactive,
 * filled in, then activated.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelBuilder;

/// Cutscenes (D37), the partner locator (D38), audio and visual feedback (D40) in code-built levels.
public class CutsceneAndEffectsTests
{
	[Fact]
	public void LightningArcJumpsBetweenItsEndsThroughTheSharedTrailRendererUntilItsTargetGoes()
	{
		Engine.Reset();
		GameObject batch = new GameObject("lit trails");
		MultiTrailRenderer trails = batch.AddComponent<MultiTrailRenderer>();
		trails.identifier = "lit";
		Transform start = new GameObject("start").transform;
		Transform end = new GameObject("end").transform;
		end.position = new Vector3(0, 0, 10);
		GameObject arcObject = new GameObject("arc");
		// The object stays inactive until start, end and spawnArcChance are set, so the arc starts
		// up with them.
		arcObject.SetActive(false);
		LightningArc arc = arcObject.AddComponent<LightningArc>();
		arc.start = start;
		arc.end = end;
		// A spawn chance of 0 stops extra arcs from appearing, so the vertex count stays at arcs ×
		// pointsPerArc × 2: one pair of vertices per point.
		arc.spawnArcChance = 0;
		arcObject.SetActive(true);

		Engine.Step(0.02f);
		Vector3[] first = batch.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(arc.arcs * arc.pointsPerArc * 2, first.Length);
		Engine.Step(0.02f);
		Vector3[] second = batch.GetComponent<MeshFilter>().mesh.vertices;
		// The same vertex moves between two frames, so the arc's middle is redrawn each frame. Its
		// ends stay put: the first pair's midpoint sits at start (the origin) and the last pair's
		// at end (z = 10).
		Assert.NotEqual(first[arc.pointsPerArc], second[arc.pointsPerArc]);
		Assert.Equal(0f, (second[0] + second[1]).magnitude * 0.5f, 3);
		Assert.Equal(10f, ((second[2 * arc.pointsPerArc - 2] + second[2 * arc.pointsPerArc - 1]) * 0.5f).z, 3);

		// With its end object inactive, the arc is gone after two frames (a destroyed component
		// tests false), and the shared mesh is left with no vertices.
		end.gameObject.SetActive(false);
		Engine.Step(0.02f);
		Engine.Step(0.02f);
		Assert.False(arc);
		Assert.Empty(batch.GetComponent<MeshFilter>().mesh.vertices);
	}

	[Fact]
	public void FullscreenFadeFadesFromBlackOverItsTimeAsTheCameraRenders()
	{
		Engine.Reset();
		GameObject cam = new GameObject("Camera");
		cam.AddComponent<Camera>();
		FullscreenFade fade = cam.AddComponent<FullscreenFade>();
		fade.fadeShader = Shader.Find("Fade");
		// The fade starts fully black and clears over 1 s. So at 0.5 s alpha is about half, and
		// after 1.1 s in total it is 0.
		fade.FadeFrom(Color.black, 1f);
		Run(0.5f);
		Assert.InRange(fade.fadeMaterial.color.a, 0.4f, 0.6f);
		Run(0.6f);
		Assert.Equal(0f, fade.fadeMaterial.color.a);
	}

	[Fact]
	public void PitcherPlantClipPicksTheShapeItsMeshBlendsToward()
	{
		Engine.Reset();
		Mesh closed = new Mesh();
		closed.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
		closed.triangles = new[] { 0, 1, 2 };
		closed.RecalculateNormals();
		Mesh open = new Mesh();
		open.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 3, 0), new Vector3(0, 0, 3) };
		open.triangles = new[] { 0, 1, 2 };
		open.RecalculateNormals();
		GameObject pitcher = new GameObject("pitcher");
		pitcher.SetActive(false);
		BlendTargetAnimator blender = pitcher.AddComponent<BlendTargetAnimator>();
		// The shapes field is private, so reflection sets the two targets: closed (index 0) and
		// open (index 1, its second vertex at y = 3 instead of 1).
		typeof(BlendTargetAnimator).GetField("shapes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(blender, new[] { new BlendTarget(closed), new BlendTarget(open) });
		WRAP_PitcherPlant plant = pitcher.AddComponent<WRAP_PitcherPlant>();
		AnimationClip snap = new AnimationClip("PitcherSnap", 1f);
		// At 0.25 s the clip calls SetBlendTarget with 1, switching the target to the open shape.
		snap.AddEvent(new AnimationEvent { time = 0.25f, functionName = "SetBlendTarget", floatParameter = 1 });
		pitcher.AddComponent<Animation>().clip = snap;
		pitcher.SetActive(true);

		plant.alpha = 0.5f; // the clip's alpha curve
		Engine.Step(0.1f);
		// At 0.1 s the event has not fired, so vertex 1 is still the closed shape's (0, 1, 0). At
		// 0.3 s it has, and with alpha 0.5 the vertex is halfway from y = 1 to y = 3, giving y =
		// 2.
		Assert.Equal(new Vector3(0, 1, 0), pitcher.GetComponent<MeshFilter>().sharedMesh.vertices[1]);
		Engine.Step(0.2f);
		Assert.Equal(new Vector3(0, 2, 0), pitcher.GetComponent<MeshFilter>().sharedMesh.vertices[1]);
	}

	/// Runs frames until the condition holds (at most the given game time).
	static void RunUntil(System.Func<bool> done, float seconds = 10f)
	{
		// Steps one Frame at a time while under the time limit and the condition is false. The
		// assertion after the loop fails the test if the limit ran out first.
		for (float t = 0; t < seconds && !done(); t += Frame) Engine.Step(Frame);
		Assert.True(done());
	}

	/// A cutscene as the level holds it (inactive, for its responders to be added): the clip, as long as the asset's,
	/// and the FMV that plays it from the anchor's view.
	internal static FMVBehaviour Cutscene(AnimationClip clip, GameObject anchor)
	{
		GameObject go = new GameObject(clip.name);
		// The object is returned inactive so tests can add responders before it starts up. With
		// playAutomatically off, the clip does not start on activation.
		go.SetActive(false);
		Animation animation = go.AddComponent<Animation>();
		animation.clip = clip;
		animation.playAutomatically = false;
		FMVBehaviour fmv = go.AddComponent<FMVBehaviour>();
		fmv.cameraAnchor = anchor;
		return fmv;
	}

	[Fact]
	public void CutsceneCueTakesOverCreaturesAndCameraThenTheMeetingSwapsCreaturesAndTheWallGetsItsSpikes()
	{
		LevelManager level = Level(new Vector3(0, 1, 0), Creavure.Bitey, Creavure.Zappy);
		// The fade is added to the main camera because the cutscene's start and end use it.
		Camera.main.gameObject.AddComponent<FullscreenFade>();
		Checkpoint meeting = Gate<Checkpoint>("Meeting", new Vector3(0, 1, 20));
		InterSpikeRegion wall = Trigger<InterSpikeRegion>("Wall", new Vector3(0, 3, 30), new Vector3(1, 2.7f, 1));
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.position = new Vector3(10, 2, 5);

		FMVBehaviour fmv = Cutscene(new AnimationClip("MeetingGlidey", 4f), anchor);
		GameObject cutscene = fmv.gameObject;
		cutscene.AddComponent<MeetingGlideyResponder>().spawnAt = meeting;
		SpikeWallResponder spikes = cutscene.AddComponent<SpikeWallResponder>();
		spikes.region = wall;
		spikes.firstSpikePosition = new Vector3(0, 1.7f, 30);
		spikes.spikePrefab = Engine.BuildPrefab(() => Trigger<InterWallSpike>("Spike", Vector3.zero, new Vector3(0.2f, 0.2f, 0.5f)).gameObject);
		cutscene.SetActive(true);
		// The cue sits at z = 3 on the path right of the players, so holding Right walks them into
		// it and starts the cutscene.
		Trigger<InterCutsceneCue>("Cue", new Vector3(0, 1, 3), new Vector3(1, 2, 1), c => c.fmvReference = fmv);

		Run(0.5f);
		Hold(GameInput.Action.Right);
		RunUntil(() => level.FmvRunning);
		Hold(GameInput.Action.Right, false);
		IList<InterPlayer> players = LevelManager.GetPlayers();
		foreach (InterPlayer p in players)
		{
			// While the cutscene runs, every player is held in the Animation state with its mesh
			// hidden, and the camera is in Override mode, parented to the anchor. No spikes are on
			// the wall yet.
			Assert.True(p.CurrentControl.InState(MState.Animation));
			Assert.False(p.CurrentControl.skinnedMesh.enabled);
		}
		Assert.Equal(CameraMode.Override, CameraControl.Main.mode);
		Assert.Same(anchor.transform, CameraControl.Main.transform.parent);
		Assert.Equal(0, wall.SpikeCount);

		RunUntil(() => !level.FmvRunning);
		// Once it ends, the spike responder has put three spikes in the wall and the camera is
		// active and unparented. The meeting has made Glidey usable and swapped the players from
		// Bitey and Zappy to Rolly and Glidey.
		Assert.Equal(3, wall.SpikeCount);
		Assert.Equal(CameraMode.Active, CameraControl.Main.mode);
		Assert.Null(CameraControl.Main.transform.parent);
		Assert.Contains(Creavure.Glidey, PrefsDB.GetUsableCreavures());
		Assert.Equal(Creavure.Rolly, players[0].CurrentCreavure);
		Assert.Equal(Creavure.Glidey, players[1].CurrentCreavure);
		Run(3f);
		foreach (InterPlayer p in players)
		{
			Assert.False(p.CurrentControl.InState(MState.Animation));
			Assert.Same(meeting, p.checkpoint);
			Assert.Equal(meeting.GetRestorePoint(p.PlayerNumber).z, p.CurrentControl.characterController.transform.position.z, 1);
		}
	}

	/// A HUD quad under the root, hidden until the locator shows it.
	static UIWidget Hud(UIRoot root, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("UI"));
		UIWidget widget = go.AddComponent<UIWidget>();
		widget.Scale = new Vector2(0.05f, 0.05f);
		// The widget starts hidden; only the locator shows it.
		go.SetActive(false);
		return widget;
	}

	[Fact]
	public void LocatorArrowPointsAtThePartnerLeftOffScreenAndFlashesRedWhileItIsHurt()
	{
		Level(new Vector3(0, 1, 0), Creavure.Bitey, Creavure.Zappy);
		GameObject hud = new GameObject("UIRoot");
		// The root stays inactive until its camera, pointers and locator are set.
		hud.SetActive(false);
		UIRoot root = hud.AddComponent<UIRoot>();
		root.guiCam = new GameObject("GUICamera").AddComponent<Camera>();
		root.guiCam.transform.parent = hud.transform;
		root.guiCam.cullingMask = 1 << 5;
		CreavurePointer zappy = new CreavurePointer { eCharacter = Creavure.Zappy, Arrow = Hud(root, "Arrow"), Head = Hud(root, "Head") };
		CreavureLocator locator = hud.AddComponent<CreavureLocator>();
		locator.root = root;
		locator.creavurePointers = new[] { zappy };
		hud.SetActive(true);

		Run(0.5f);
		// The arrow stays hidden while the partner is on screen. Walking player 0 right leaves the
		// partner behind until it is no longer visible and the arrow appears.
		Assert.False(zappy.Arrow.gameObject.active);
		Hold(GameInput.Action.Right);
		RunUntil(() => zappy.Arrow.gameObject.active);
		Hold(GameInput.Action.Right, false);
		Assert.False(LevelManager.GetPlayers()[1].CurrentControl.skinnedMesh.isVisible);
		Assert.InRange(zappy.Arrow.transform.eulerAngles.z, 180f, 225f); // left and a little down: the partner is behind, under the camera
		// The arrow sits at the left edge and its colour is not red (green 1) while the partner is
		// unhurt.
		Assert.True(zappy.Arrow.Position.x < 0.1f);
		Assert.False(locator.InDanger);
		Assert.Equal(1f, zappy.Arrow.ActiveMaterial.color.g);

		InterPlayer partner = LevelManager.GetPlayers()[1];
		// Thorns placed on the partner hurt it, which sets InDanger. The arrow then turns red, and
		// its alpha differs between two samples 0.1 s apart, which is the flashing.
		Trigger<WRAP_Stunner>("Thorns", partner.CurrentControl.characterController.transform.position, Vector3.one);
		RunUntil(() => locator.InDanger, 1f);
		Run(0.1f);
		Color first = zappy.Arrow.ActiveMaterial.color;
		Run(0.1f);
		Color second = zappy.Arrow.ActiveMaterial.color;
		Assert.Equal(new Color(1, 0, 0, first.a), first);
		Assert.NotEqual(first.a, second.a);
	}

	[Fact]
	public void HitCreaturePlaysItsHitSoundAndItsGlowFlickersThenShowsTheHealthLeft()
	{
		Level(new Vector3(0, 1, 0), Creavure.Zappy);
		Run(1.5f);
		PlayerCharacterControl zappy = Active;
		Assert.Equal(0.8f * 0.8f, zappy.EmissionIntensity, 3); // full health shows 0.8 of the emission's brightness (0.8)

		// The thorns are destroyed once damage is blocked, so the creature takes a single hit.
		GameObject thorns = Trigger<WRAP_Stunner>("Thorns", zappy.characterController.transform.position, Vector3.one).gameObject;
		RunUntil(() => zappy.playerObject.BlockingDamage, 1f);
		Object.Destroy(thorns);
		Assert.Contains(zappy.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == SoundType.Hit.ToString());
		Run(0.1f);
		// During the blocking time the glow changes between samples 0.1 s apart.
		float flicker = zappy.EmissionIntensity;
		Run(0.1f);
		Assert.NotEqual(flicker, zappy.EmissionIntensity);

		RunUntil(() => !zappy.playerObject.BlockingDamage, 6f);
		Run(0.1f);
		// After one hit, health is 0.5. The glow follows (1.25 × health − 0.45) × 0.8: at health 1
		// that is 0.8 × 0.8 = 0.64, and at 0.5 it is 0.175 × 0.8 = 0.14.
		Assert.Equal(0.5f, zappy.playerObject.Health);
		Assert.Equal((0.5f * 1.25f - 0.45f) * 0.8f, zappy.EmissionIntensity, 3);
	}

	[Fact]
	public void IntroCutsceneStopsTheLevelMusicOnItsCueThenGoesToTheNextLevel()
	{
		LevelManager level = Level(new Vector3(0, 1, 0), Creavure.Bitey);
		level.level.nextLevel = new CreavuresLevel { name = "Level2", sceneName = "level2" };
		// The next level is locked first, so finding it unlocked at the end shows the cutscene
		// unlocked it.
		PrefsDB.SetLevelUnlocked(level.level.nextLevel, false);
		Camera.main.gameObject.AddComponent<FullscreenFade>();
		AudioSource music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
		music.gameObject.AddComponent<WRAP_MusicManager>().tracks = new[] { new AudioClip("Theme", 60f) };
		GameObject backdrop = new GameObject("Backdrop");
		backdrop.SetActive(false);
		BackgroundPlane bg = backdrop.AddComponent<BackgroundPlane>();
		bg.templateMaterial = new Material(Shader.Find("Unlit"));
		backdrop.SetActive(true);
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.position = new Vector3(10, 4, 20);

		AnimationClip clip = new AnimationClip("BossIntro", 4f);
		clip.AddEvent(new AnimationEvent { time = 2f, functionName = "FadeMusic" });
		FMVBehaviour fmv = Cutscene(clip, anchor);
		Boss01IntroResponder intro = fmv.gameObject.AddComponent<Boss01IntroResponder>();
		intro.fmvReference = fmv;
		intro.bg = bg;
		fmv.gameObject.SetActive(true);

		// The cutscene runs without any cue, and the 60 s theme is still playing at 1 s.
		Run(1f);
		Assert.True(music.isPlaying);
		Assert.Equal("Theme", music.clip.name);
		Assert.True(level.FmvRunning);
		// The backdrop follows the anchor at (10, 4, 20) scaled by parallax, with the anchor's x
		// left out.
		Assert.Equal(new Vector3(0, 4, 20) * bg.parallax, bg.transform.position);
		// The music stops on the FadeMusic event, when the clip is about 2 s in. Within 5 s more,
		// the loading menu is loaded for level2 and that level is unlocked.
		RunUntil(() => !music.isPlaying, 2f);
		Assert.Equal(2f, fmv.animation["BossIntro"].time, 1);
		RunUntil(() => Application.loadedLevelName == "LoadingMenu", 5f);
		Assert.Equal("level2", LoadingMenu.LevelString);
		Assert.True(PrefsDB.GetLevelUnlocked(level.level.nextLevel));
	}
}
