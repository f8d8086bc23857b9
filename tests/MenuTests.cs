/*
 * Builds each menu scene in code under a UIRoot with a GUI camera, then drives it through
 * simulated frames, mouse clicks and drags, and checks layout, saved preferences and scene loads.
 * The static helpers share two pieces of state. NewScene and Root reset the engine and the error
 * list. Obj, W and L add plain, quad-widget and label children. Click, Run and NewGameScene
 * advance Engine.Step so that start-up, picking and fades take effect before each assert. Every
 * error or exception logged through Debug is collected in Errors, and most tests end by asserting
 * the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The menus (JOBS C1, C2, C4-C7, C10-C12) built as their scenes hold them, under a UIRoot with its GUI camera
/// (1024x768), and driven with the mouse through UIRoot's picking; the layout rules of UIWidget; PrefsDB.
public class MenuTests
{
	/// <summary>
	/// Filled by the handler the static constructor subscribes once for the whole class. It is
	/// cleared only in Root, so a scene built partway through a test (such as a loading screen made
	/// by a LevelBuilder callback) also drops errors logged before it.
	/// </summary>
	static readonly List<string> Errors = new List<string>();
	/// <summary>
	/// One font shared by every label, so UILabel's GUIText always has a material to draw with.
	/// </summary>
	static readonly Font TextFont = new Font { material = new Material(Shader.Find("Text")) };

	/// <summary>
	/// Subscribes once per test run rather than once per test, so the handler is never added twice
	/// and errors are never counted twice.
	/// </summary>
	static MenuTests()
	{
		Debug.LogWritten += (type, text) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(text); };
	}

	/// <summary>
	/// Starts a fresh scene. Preferences are wiped unless keepPrefs is set, which is how the
	/// options test simulates a restart that keeps saved settings.
	/// </summary>
	static UIRoot NewScene(bool keepPrefs = false)
	{
		Engine.Reset();
		if (!keepPrefs) PlayerPrefs.DeleteAll();
		return Root();
	}

	/// The root with its camera, and the full-screen fade widget the menus call through BlankForeground.
	static UIRoot Root()
	{
		// Clears the collected errors so each scene is judged only by what it logs itself.
		Errors.Clear();
		GameObject go = new GameObject("UIRoot");
		// The object stays inactive while UIRoot is added and guiCam is assigned, so the
		// component's start-up runs on activation with the camera already set.
		go.active = false;
		UIRoot root = go.AddComponent<UIRoot>();
		root.guiCam = Obj(go.transform, "GUICamera").AddComponent<Camera>();
		go.active = true;
		// Spans the whole screen from its lower-left corner and has no collider, so it never takes
		// clicks meant for the menu buttons.
		W(go.transform, "BlankForeground", 0, 0, 1, 1, TextAnchor.LowerLeft, false).gameObject.AddComponent<BlankForeground>();
		return root;
	}

	static GameObject Obj(Transform parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// z = -1 puts every child one unit nearer the camera than its parent, so picking hits a
		// button before the panel behind it.
		go.transform.localPosition = new Vector3(0, 0, -1);
		// Objects made inactive let the caller wire fields before the component's start-up code
		// runs on activation.
		go.active = active;
		return go;
	}

	/// <summary>
	/// Each widget gets its own named material, so tests can tell states apart by
	/// ActiveMaterial.name (for example "OnActive" vs "OnInactive").
	/// </summary>
	static Material Mat(string name) { return new Material(Shader.Find("UI")) { name = name }; }

	/// A quad widget (in front of its parent), with a collider when it takes clicks.
	static UIWidget W(Transform parent, string name, float x, float y, float w = 0.1f, float h = 0.05f,
		TextAnchor anchor = TextAnchor.MiddleCenter, bool click = true)
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		// Only clickable widgets get a BoxCollider, which is what UIRoot's picking hits.
		if (click) go.AddComponent<BoxCollider>();
		UIWidget widget = go.AddComponent<UIWidget>();
		// Position and Scale are fractions of the parent's frame unless positionSpace is set to
		// pixels. The anchor picks which point of the quad sits at Position.
		widget.Position = new Vector2(x, y);
		widget.Scale = new Vector2(w, h);
		widget.Anchor = anchor;
		return widget;
	}

	static UILabel L(Transform parent, string name)
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<GUIText>().font = TextFont;
		return go.AddComponent<UILabel>();
	}

	/// <summary>
	/// Sets a public instance field by name, for the many per-world and per-creature fields that
	/// differ only by prefix. A misspelt name makes GetField return null and the call throws.
	/// </summary>
	static void Set(object target, string field, object value) { target.GetType().GetField(field).SetValue(target, value); }

	static void Click(UIWidget widget)
	{
		// Projects the widget's centre through the GUI camera, so the click lands wherever the
		// layout actually put the widget.
		Input.SetMousePosition(widget.Root.GUICamera.WorldToScreenPoint(widget.transform.position));
		Input.SetMouseButton(0, true);
		// The press and the release happen on separate frames, so the menu sees a button-down
		// frame and then a button-up frame.
		Engine.Step(0.02f);
		Input.SetMouseButton(0, false);
		Engine.Step(0.02f);
	}

	static void Run(float seconds)
	{
		// Fixed 0.05 s steps. The 0.001 margin stops float drift from adding an extra step:
		// Run(1f) takes exactly 20 steps, not 21.
		for (float t = 0; t < seconds - 0.001f; t += 0.05f) Engine.Step(0.05f);
	}

	static CreavuresLevel Level(string scene, Creavure creavure = Creavure.Bitey)
	{
		// Name and scene name are the same, so a lookup by either finds the level. The world text
		// is derived from the scene name so tests can assert it.
		return new CreavuresLevel { name = scene, sceneName = scene, loadingMenuCreavure = creavure, LoadingWorldText = "World of " + scene };
	}

	static LoadingMenu LoadingScene(params CreavuresLevel[] levels)
	{
		// Calls Root rather than NewScene, so it can be built from Engine.LevelBuilder inside a
		// running test without resetting the engine or the preferences.
		UIRoot root = Root();
		GameObject go = Obj(root.transform, "LoadingMenu", false);
		LoadingMenu menu = go.AddComponent<LoadingMenu>();
		menu.theRoot = root;
		menu.AllTheLevels = levels;
		// Each creature needs both a model object and an image field set. The loading menu shows
		// only the pair that matches the level's creature.
		foreach (string name in new[] { "Bitey", "Pokey", "Rolly", "Glidey", "Zappy" })
		{
			Set(menu, name, Obj(go.transform, name));
			Set(menu, name + "Image", Obj(go.transform, name + "Image"));
		}
		// Starts as a 0.001-wide sliver anchored lower-left, so growth during loading shows up as
		// Scale/localScale getting larger.
		menu.ProgressBar = W(go.transform, "Progress", 0, 0.1f, 0.001f, 0.02f, TextAnchor.LowerLeft, false);
		menu.WorldText = L(go.transform, "WorldText");
		menu.LevelText = L(go.transform, "LevelText");
		// Activated last, so LoadingMenu's start-up sees every reference assigned.
		go.active = true;
		return menu;
	}

	static NewGameMenu NewGameScene(CreavuresLevel first, bool keepPrefs = false)
	{
		UIRoot root = NewScene(keepPrefs);
		GameObject go = Obj(root.transform, "NewGameMenu");
		NewGameMenu menu = go.AddComponent<NewGameMenu>();
		menu.theRoot = root;
		menu.newGameButton = W(go.transform, "NewGame", 0.5f, 0.6f);
		menu.optionsButton = W(go.transform, "Options", 0.5f, 0.5f);
		menu.quitButton = W(go.transform, "Quit", 0.5f, 0.4f);
		// The difficulty and options menus start hidden. The new-game menu is expected to toggle
		// them itself.
		menu.difficultyMenu = Obj(root.transform, "DifficultyMenu", false);
		DifficultyMenu difficulty = menu.difficultyMenu.AddComponent<DifficultyMenu>();
		difficulty.theRoot = root;
		difficulty.FirstLevel = first;
		difficulty.easyButton = W(menu.difficultyMenu.transform, "Easy", 0.3f, 0.5f);
		difficulty.normalButton = W(menu.difficultyMenu.transform, "Normal", 0.5f, 0.5f);
		difficulty.hardButton = W(menu.difficultyMenu.transform, "Hard", 0.7f, 0.5f);
		difficulty.backButton = W(menu.difficultyMenu.transform, "Back", 0.1f, 0.1f);
		menu.optionsMenu = Obj(root.transform, "OptionsMenu", false);
		// One frame so the menus' start-up runs before the test clicks anything.
		Engine.Step(0.02f);
		return menu;
	}

	[Fact]
	public void WidgetsLayOutByAnchorInPartsOfTheirFrameOrInPixels()
	{
		UIRoot root = NewScene();
		// Worked layout on the 1024x768 screen. Centred (0.5, 0.5) of size (0.5, 0.25) lands at
		// (512, 384) with a scale of 512x192. Corner, anchored UpperRight at (1, 1), puts its
		// centre half a size in from the corner: (1024-256, 768-96). Pixels sits at (100, 50) px
		// with its lower-left there, so its centre is offset by half of 102.4x76.8.
		UIWidget centred = W(root.transform, "Centred", 0.5f, 0.5f, 0.5f, 0.25f);
		UIWidget corner = W(root.transform, "Corner", 1, 1, 0.5f, 0.25f, TextAnchor.UpperRight);
		UIWidget pixels = W(root.transform, "Pixels", 100, 50, 0.1f, 0.1f, TextAnchor.LowerLeft);
		pixels.positionSpace = Space.Pixel;
		UIWidget child = W(centred.transform, "Child", 0, 0.5f, 0.5f, 1, TextAnchor.MiddleLeft);
		Engine.Step(0.02f);

		Assert.Equal(new Vector2(512, 384), (Vector2) centred.transform.position);
		Assert.Equal(new Vector2(512, 192), (Vector2) centred.transform.lossyScale);
		Assert.Equal(new Vector2(1024 - 256, 768 - 96), (Vector2) corner.transform.position);
		Assert.Equal(new Vector2(100 + 51.2f, 50 + 38.4f), (Vector2) pixels.transform.position);
		// Half the parent's width, its left edge on the parent's (256..512).
		Assert.Equal(new Vector2(384, 384), (Vector2) child.transform.position);
		Assert.Equal(256f, child.transform.lossyScale.x, 3);

		// A moved transform is read back into Position; a new Position moves the widget and its children.
		Engine.Step(0.02f);
		// Moving by -102.4 px is -0.1 of the 1024-px width, so the widget reads Position.x back as
		// 1 - 0.1 = 0.9.
		corner.transform.position += new Vector3(-102.4f, 0, 0);
		Engine.Step(0.02f);
		Assert.Equal(new Vector2(0.9f, 1), corner.Position);
		// Centred now spans 0..512, so Child's left edge is at 0 and its centre at 128.
		centred.Position = new Vector2(0.25f, 0.5f);
		Engine.Step(0.02f);
		Assert.Equal(new Vector2(128, 384), (Vector2) child.transform.position);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PrefsDbKeepsSettingsAndTheBestResultsPerDifficulty()
	{
		// Only engine and preferences are reset. PrefsDB is static and needs no scene.
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		CreavuresLevel level = Level("w01lvl01");
		Assert.Equal(Difficulty.Medium, PrefsDB.GameDifficulty);
		Assert.Equal(1f, PrefsDB.MusicVolume);
		Assert.False(PrefsDB.HasSave || PrefsDB.LeftyFlag || PrefsDB.GetLevelUnlocked(level));

		PrefsDB.GameDifficulty = Difficulty.Hard;
		PrefsDB.LastLevel = "w01lvl01";
		PrefsDB.SetLevelUnlocked(level, true);
		// A lower essence count after a higher one leaves 7 stored, so only the best count per
		// difficulty is kept.
		PrefsDB.SetCollectedLevelEssences(Difficulty.Hard, level, 7);
		PrefsDB.SetCollectedLevelEssences(Difficulty.Hard, level, 5);
		// The later, longer time (120) does not replace 90, so the shortest play time is kept.
		PrefsDB.SetLevelPlayTime(Difficulty.Hard, level, 90);
		PrefsDB.SetLevelPlayTime(Difficulty.Hard, level, 120);
		// Rolly is unlocked first, yet GetUsableCreavures is asserted to return Bitey before
		// Rolly.
		PrefsDB.SetCreavureUnlocked(Creavure.Rolly, true);
		PrefsDB.SetCreavureUnlocked(Creavure.Bitey, true);

		Assert.Equal(Difficulty.Hard, PrefsDB.GameDifficulty);
		Assert.Equal("w01lvl01", PrefsDB.LastLevel);
		Assert.True(PrefsDB.GetLevelUnlocked(Level("w01lvl01")));
		Assert.Equal(7, PrefsDB.GetCollectedLevelEssences(Difficulty.Hard, level));
		Assert.Equal(0, PrefsDB.GetCollectedLevelEssences(Difficulty.Easy, level));
		Assert.Equal(90f, PrefsDB.GetLevelPlayTime(Difficulty.Hard, level));
		Assert.Equal(new[] { Creavure.Bitey, Creavure.Rolly }, PrefsDB.GetUsableCreavures());
	}

	[Fact]
	public void TitleScreenShowsTheProverbThenTheMenuForTheSave()
	{
		// Builds the title screen with a flag for whether a save exists. The menu object is
		// activated last, after every field is set.
		StartMenu Build(bool hasSave)
		{
			UIRoot root = NewScene();
			PrefsDB.HasSave = hasSave;
			GameObject go = Obj(root.transform, "StartMenu", false);
			StartMenu menu = go.AddComponent<StartMenu>();
			menu.theRoot = root;
			menu.Proverb = W(go.transform, "Proverb", 0.5f, 0.5f, 0.8f, 0.3f, TextAnchor.MiddleCenter, false);
			menu.Background = W(go.transform, "Background", 0, 0, 1, 1, TextAnchor.LowerLeft, false);
			// Starts hidden. The assertions show the title shows it once the proverb is done.
			menu.Background.gameObject.active = false;
			menu.ResumeNewGameMenu = Obj(root.transform, "ResumeNewGameMenu", false);
			menu.NewGameMenu = Obj(root.transform, "NewGameMenu", false);
			menu.LogoParticle = Obj(root.transform, "LogoParticle", false);
			menu.SkyParticle = Obj(root.transform, "SkyParticle", false);
			go.active = true;
			return menu;
		}

		StartMenu title = Build(true);
		// The asserted alphas trace the proverb's fade: 0.5 at 0.5 s and fully opaque at 3 s.
		// Shortly after 4 s it is hidden and the background, resume menu and logo appear.
		Run(0.5f);
		Assert.Equal(0.5f, title.Proverb.ActiveMaterial.color.a, 3);
		Run(2.5f);
		Assert.Equal(1f, title.Proverb.ActiveMaterial.color.a, 3);
		Assert.False(title.ResumeNewGameMenu.active);
		Run(1.05f);
		Assert.False(title.Proverb.gameObject.active);
		Assert.True(title.Background.gameObject.active && title.ResumeNewGameMenu.active && title.LogoParticle.active);
		// With a save, only the resume menu shows, never the new-game menu.
		Assert.False(title.NewGameMenu.active);
		Engine.Step(0.02f);

		// Back at the title in the same session: no proverb, and without a save the new-game menu.
		title = Build(false);
		Engine.Step(0.02f);
		Assert.False(title.Proverb.gameObject.active);
		Assert.True(title.NewGameMenu.active);
		Assert.False(title.ResumeNewGameMenu.active);
		Assert.Empty(Errors);
	}

	[Fact]
	public void NewGameGoesThroughTheDifficultyMenuToTheLoadingScreenWithTheFirstLevel()
	{
		CreavuresLevel first = Level("w01lvl01", Creavure.Pokey);
		NewGameMenu menu = NewGameScene(first);
		DifficultyMenu difficulty = menu.difficultyMenu.GetComponent<DifficultyMenu>();
		LoadingMenu loading = null;
		// The callback runs when a scene is loaded by name, so the difficulty menu's load of
		// "LoadingMenu" builds a loading screen that holds the first level.
		Engine.LevelBuilder = name => { if (name == "LoadingMenu") loading = LoadingScene(first); };

		Click(menu.newGameButton);
		Assert.True(menu.difficultyMenu.active);
		// The new-game menu hides itself while the difficulty menu is open, and Back restores
		// both.
		Assert.False(menu.gameObject.active);
		Click(difficulty.backButton);
		Assert.True(menu.gameObject.active);
		Assert.False(menu.difficultyMenu.active);

		Click(menu.newGameButton);
		Click(difficulty.hardButton);
		Assert.Equal(Difficulty.Hard, PrefsDB.GameDifficulty);
		Assert.Equal("LoadingMenu", Application.loadedLevelName);
		Engine.Step(0.02f);
		// The loading screen shows the first level's creature (Pokey) and its world text, which
		// shows the difficulty menu passed FirstLevel on.
		Assert.True(loading.Pokey.active);
		Assert.Equal("World of w01lvl01", loading.WorldText.Text);
		Assert.Empty(Errors);
	}

	[Fact]
	public void OptionsKeepLeftyAndBothVolumesAcrossARestart()
	{
		// Adds OptionsMenu to the already-created hidden options object and fills its fields, then
		// opens it with the real Options button so its start-up reads the preferences.
		OptionsMenu Build(NewGameMenu newGame)
		{
			UIRoot root = newGame.theRoot;
			GameObject go = newGame.optionsMenu;
			OptionsMenu options = go.AddComponent<OptionsMenu>();
			options.theRoot = root;
			options.backButton = W(go.transform, "Back", 0.1f, 0.1f);
			options.leftyOnButton = W(go.transform, "LeftyOn", 0.4f, 0.3f);
			options.leftyOffButton = W(go.transform, "LeftyOff", 0.6f, 0.3f);
			options.LeftyStuff = Obj(go.transform, "LeftyStuff");
			// Four materials for the two lefty buttons in their selected and unselected states,
			// matched later by name prefix.
			foreach (string name in new[] { "OnActive", "OnInactive", "OffActive", "OffInactive" })
				Set(options, name + "Material", Mat(name));
			options.MusicSlider = W(go.transform, "MusicSlider", 0.3f, 0.6f, 0.5f, 0.05f, TextAnchor.MiddleLeft, false);
			options.SoundFXSlider = W(go.transform, "SoundFXSlider", 0.3f, 0.5f, 0.5f, 0.05f, TextAnchor.MiddleLeft, false);
			// The knobs are children of their tracks, so their Position is in parts of the 512-px
			// track.
			options.MusicSliderButton = W(options.MusicSlider.transform, "MusicKnob", 0.5f, 0.5f, 0.05f, 1.5f);
			options.SoundSliderButton = W(options.SoundFXSlider.transform, "SoundKnob", 0.5f, 0.5f, 0.05f, 1.5f);
			options.MusicText = L(go.transform, "MusicText");
			options.SoundFXText = L(go.transform, "SoundFXText");
			Click(newGame.optionsButton);
			Engine.Step(0.02f);
			return options;
		}

		// Presses on the knob, moves the mouse horizontally on the next frame, and releases on the
		// frame after, so the slider sees a press, a move and a release.
		void Drag(UIWidget knob, float pixels)
		{
			Vector3 from = knob.Root.GUICamera.WorldToScreenPoint(knob.transform.position);
			Input.SetMousePosition(from);
			Input.SetMouseButton(0, true);
			Engine.Step(0.02f);
			Input.SetMousePosition(from + new Vector3(pixels, 0, 0));
			Engine.Step(0.02f);
			Input.SetMouseButton(0, false);
			Engine.Step(0.02f);
		}

		NewGameMenu menu = NewGameScene(null);
		OptionsMenu options = Build(menu);
		Assert.False(menu.gameObject.active);
		// Full volume by default: the knobs sit at the right end of their tracks (slider 512 px wide).
		Assert.Equal(0.83f, options.MusicSliderButton.Position.x, 4);
		// The track itself was placed at 0.3 and is asserted at 0.5, so the options menu moves the
		// slider tracks when it lays out.
		Assert.Equal(0.5f, options.MusicSlider.Position.x);

		// -0.325 * 512 = -166.4 px is half the 332.8-px range, giving volume 0.5.
		Drag(options.MusicSliderButton, -0.325f * 512);
		// Far past the left end. The knob stops at 0.18 and the volume at 0.
		Drag(options.SoundSliderButton, -1000);
		Click(options.leftyOnButton);
		Assert.Equal(0.5f, PrefsDB.MusicVolume, 3);
		Assert.Equal(0f, PrefsDB.SfxVolume, 3);
		Assert.True(PrefsDB.LeftyFlag);
		// Turning lefty on switches the off button to its inactive material.
		Assert.StartsWith("OffInactive", options.leftyOffButton.ActiveMaterial.name);
		Click(options.backButton);
		Assert.True(menu.gameObject.active);

		// A restart: a new scene reads the saved settings.
		menu = NewGameScene(null, true);
		options = Build(menu);
		Assert.Equal(0.505f, options.MusicSliderButton.Position.x, 3);
		Assert.Equal(0.18f, options.SoundSliderButton.Position.x, 3);
		Assert.StartsWith("OnActive", options.leftyOnButton.ActiveMaterial.name);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ChapterSelectShowsLocksAndEssenceBarsPerDifficulty()
	{
		string[] worlds = { "floor", "trunk", "swamp", "cave", "canopy" };
		UIRoot root = NewScene();
		// Stands for the menu that opened the chapter page. It is expected to be hidden once the
		// page is shown.
		GameObject back = Obj(root.transform, "ResumeNewGameMenu");
		// The chapter page lies one screen below the start menu; the GUI camera slides down to it.
		UIWidget page = W(root.transform, "ChapterSelectMenu", 0, -1, 1, 1, TextAnchor.LowerLeft, false);
		page.gameObject.active = false;
		ChapterSelectMenu menu = page.gameObject.AddComponent<ChapterSelectMenu>();
		menu.theRoot = root;
		menu.backMenu = back;
		menu.previousBackground = Obj(root.transform, "Background");
		menu.levelSelectMenu = W(root.transform, "LevelSelectMenu", 0, -1, 1, 1, TextAnchor.LowerLeft, false).gameObject;
		menu.levelSelectMenu.active = false;
		menu.ParticleCam = Obj(null, "ParticleCam").AddComponent<Camera>();
		menu.backButton = W(page.transform, "Back", 0.1f, 0.1f);
		// Five worlds of three levels each. Names run w01lvl01..w05lvl03, built from one-based
		// indices.
		menu.TheWorlds = new ChapterSelectMenu.CreavuresWorld[5];
		foreach (string bar in new[] { "Essence", "Mote" })
		{
			Set(menu, bar + "ProgressBars", new UIWidget[5]);
			Set(menu, bar + "ProgressTexts", new UILabel[5]);
		}
		for (int i = 0; i < 5; i++)
		{
			CreavuresLevel[] levels = new CreavuresLevel[3];
			for (int j = 0; j < 3; j++) levels[j] = Level("w0" + (i + 1) + "lvl0" + (j + 1));
			menu.TheWorlds[i] = new ChapterSelectMenu.CreavuresWorld { Levels = levels };
			// Chapter buttons at x = 0.1, 0.3, 0.5, 0.7 and 0.9, with their lock, text, bars and
			// marks as children so they move with the page.
			UIWidget button = W(page.transform, worlds[i], 0.1f + 0.2f * i, 0.6f, 0.15f, 0.2f);
			Set(menu, worlds[i] + "ChapterButton", button);
			Set(menu, worlds[i] + "ChapterLock", W(button.transform, "Lock", 0.5f, 0.5f, 0.5f, 0.5f, TextAnchor.MiddleCenter, false));
			Set(menu, worlds[i] + "ChapterText", L(button.transform, "Text"));
			menu.EssenceProgressBars[i] = W(button.transform, "EssenceBar", 0, -0.2f, 1, 0.1f, TextAnchor.MiddleLeft, false);
			menu.MoteProgressBars[i] = W(button.transform, "MoteBar", 0, -0.4f, 1, 0.1f, TextAnchor.MiddleLeft, false);
			menu.EssenceProgressTexts[i] = L(button.transform, "EssenceText");
			menu.MoteProgressTexts[i] = L(button.transform, "MoteText");
			// Each world has three unlocked and three locked marks, one per level. The menu shows
			// one of each pair.
			foreach (string mark in new[] { "UnlockedMarks", "LockedMarks" })
			{
				UIWidget[] marks = new UIWidget[3];
				for (int j = 0; j < 3; j++) marks[j] = W(button.transform, mark + j, 0.3f * j, 0, 0.2f, 0.1f, TextAnchor.LowerLeft, false);
				Set(menu, worlds[i] + mark, marks);
			}
		}
		foreach (string name in new[] { "Easy", "Normal", "Hard" })
		{
			// Easy, Normal and Hard sit at x 0.3, 0.5 and 0.7, each with an active and an inactive
			// material.
			Set(menu, name + "Button", W(page.transform, name, name == "Easy" ? 0.3f : name == "Normal" ? 0.5f : 0.7f, 0.3f));
			Set(menu, name + "ActiveMaterial", Mat(name + "Active"));
			Set(menu, name + "InactiveMaterial", Mat(name + "Inactive"));
		}
		CreavuresLevel[] floor = menu.TheWorlds[0].Levels;
		PrefsDB.SetLevelUnlocked(floor[0], true);
		// Only the second level of the third world (swamp) is unlocked, which is enough to unlock
		// that chapter.
		PrefsDB.SetLevelUnlocked(menu.TheWorlds[2].Levels[1], true);
		// Medium floor essences total 30 + 20 = 50. Hard has 60 essences and 3 motes on floor[0].
		// The other worlds have nothing.
		PrefsDB.SetCollectedLevelEssences(Difficulty.Medium, floor[0], 30);
		PrefsDB.SetCollectedLevelEssences(Difficulty.Medium, floor[1], 20);
		PrefsDB.SetCollectedLevelEssences(Difficulty.Hard, floor[0], 60);
		PrefsDB.SetCollectedLevelMotes(Difficulty.Hard, floor[0], 3);
		Engine.Step(0.02f);

		// Opened from the resume menu as its chapter button does.
		page.gameObject.SetActiveRecursively(true);
		// Sent the same way the resume menu's chapter button sends it, so every widget on the page
		// lays out again.
		page.BroadcastMessage("OnLayoutChanged", root);
		Run(5);
		// The page's centre is 384 - 768 = -384, one screen below the start menu, and Run(5) gives
		// the camera time to slide there.
		Assert.Equal(384f - 768f, root.GUICamera.transform.position.y, 2);
		Assert.False(back.active);
		Assert.False(menu.floorChapterLock.gameObject.active || menu.swampChapterLock.gameObject.active);
		Assert.True(menu.trunkChapterLock.gameObject.active);
		// A locked chapter's text is asserted as opaque black.
		Assert.Equal(new Color(0, 0, 0, 1), menu.trunkChapterText.TextColor);
		Assert.Equal("50 of 300", menu.EssenceProgressTexts[0].Text);
		// The bar's Scale.x is the collected fraction: 50 / 300.
		Assert.Equal(50f / 300f, menu.EssenceProgressBars[0].Scale.x, 4);
		Assert.True(menu.floorUnlockedMarks[0].gameObject.active && menu.floorLockedMarks[1].gameObject.active);
		Assert.False(menu.floorUnlockedMarks[1].gameObject.active);
		Assert.StartsWith("NormalActive", menu.NormalButton.ActiveMaterial.name);

		// Choosing Hard saves the difficulty and redraws the counts from the Hard results: 60
		// essences and 3 motes.
		Click(menu.HardButton);
		Assert.Equal(Difficulty.Hard, PrefsDB.GameDifficulty);
		Assert.Equal("60 of 300", menu.EssenceProgressTexts[0].Text);
		Assert.Equal("3 of 300", menu.MoteProgressTexts[0].Text);
		Assert.StartsWith("HardActive", menu.HardButton.ActiveMaterial.name);

		// A locked chapter's button does nothing. The unlocked floor chapter opens level select
		// with s_iWorldNumber set to 1 for the first world.
		Click(menu.trunkChapterButton);
		Assert.False(menu.levelSelectMenu.active);
		Click(menu.floorChapterButton);
		Assert.True(menu.levelSelectMenu.active);
		Assert.Equal(1, LevelSelectMenu.s_iWorldNumber);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LevelSelectIgnoresLockedLevelsAndLoadsTheUnlockedBossLevelByItsSceneName()
	{
		// The fourth level is the boss level. Its bars and texts hang under bossButton instead of
		// a numbered level button.
		CreavuresLevel[] levels = { Level("w02lvl01"), Level("w02lvl02"), Level("w02lvl03"), Level("boss01_intro") };
		UIRoot root = NewScene();
		UIWidget page = W(root.transform, "LevelSelectMenu", 0, 0, 1, 1, TextAnchor.LowerLeft, false);
		page.gameObject.active = false;
		LevelSelectMenu menu = page.gameObject.AddComponent<LevelSelectMenu>();
		menu.theRoot = root;
		// The world list is one-based through s_iWorldNumber, so the number 2 picks this second
		// entry and the second chapter material.
		menu.TheWorlds = new[] { new LevelSelectMenu.CreavuresWorld { Levels = new[] { Level("w01lvl01") } }, new LevelSelectMenu.CreavuresWorld { Levels = levels } };
		menu.chapterMaterials = new[] { Mat("Floor"), Mat("Trunk") };
		menu.chapterDisplay = W(page.transform, "Chapter", 0.5f, 0.9f, 0.3f, 0.1f, TextAnchor.MiddleCenter, false);
		menu.backButton = W(page.transform, "Back", 0.1f, 0.1f);
		menu.bossButton = W(page.transform, "Boss", 0.8f, 0.5f);
		menu.bossLock = W(menu.bossButton.transform, "Lock", 0.5f, 0.5f, 0.5f, 0.5f, TextAnchor.MiddleCenter, false);
		menu.EssenceProgressBars = new UIWidget[4];
		menu.MoteProgressBars = new UIWidget[4];
		menu.EssenceProgressTexts = new UILabel[4];
		menu.MoteProgressTexts = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			// Index 3 reuses the boss button as the parent for the boss level's bars and texts.
			UIWidget button = menu.bossButton;
			if (i < 3)
			{
				button = W(page.transform, "Level" + (i + 1), 0.2f + 0.2f * i, 0.5f, 0.15f, 0.2f);
				Set(menu, "level" + (i + 1) + "Button", button);
				Set(menu, "level" + (i + 1) + "Lock", W(button.transform, "Lock", 0.5f, 0.5f, 0.5f, 0.5f, TextAnchor.MiddleCenter, false));
			}
			menu.EssenceProgressBars[i] = W(button.transform, "EssenceBar", 0, -0.2f, 1, 0.1f, TextAnchor.MiddleLeft, false);
			menu.MoteProgressBars[i] = W(button.transform, "MoteBar", 0, -0.4f, 1, 0.1f, TextAnchor.MiddleLeft, false);
			menu.EssenceProgressTexts[i] = L(button.transform, "EssenceText");
			menu.MoteProgressTexts[i] = L(button.transform, "MoteText");
		}
		PrefsDB.SetLevelUnlocked(levels[0], true);
		PrefsDB.SetCollectedLevelEssences(Difficulty.Medium, levels[0], 25);
		// Loading the loading scene builds one that lists these levels, so the boss scene can be
		// resolved by name.
		Engine.LevelBuilder = name => { if (name == "LoadingMenu") LoadingScene(levels); };
		Engine.Step(0.02f);

		// Opened by the chapter select for the second world, whose boss level is still locked.
		LevelSelectMenu.s_iWorldNumber = 2;
		page.gameObject.SetActiveRecursively(true);
		page.BroadcastMessage("OnLayoutChanged", root);
		Engine.Step(0.02f);
		Assert.True(menu.bossButton.gameObject.active && menu.bossLock.gameObject.active && menu.level2Lock.gameObject.active);
		Assert.False(menu.level1Lock.gameObject.active);
		// 25 collected essences on the first level are shown as a bar of 0.25.
		Assert.Equal(0.25f, menu.EssenceProgressBars[0].Scale.x, 4);
		Assert.StartsWith("Trunk", menu.chapterDisplay.ActiveMaterial.name);

		// Both targets are locked, so neither click loads anything. The page stays and no level
		// name is set.
		Click(menu.level2Button);
		Click(menu.bossButton);
		Assert.True(page.gameObject.active);
		Assert.Equal("", Application.loadedLevelName);
		Click(menu.backButton);
		Assert.False(page.gameObject.active);

		// Once the boss level is unlocked, its button loads it through the loading screen.
		PrefsDB.SetLevelUnlocked(levels[3], true);
		// Re-activation lets the menu read the preferences again and drop the boss lock.
		page.gameObject.SetActiveRecursively(true);
		Engine.Step(0.02f);
		Assert.False(menu.bossLock.gameObject.active);
		Click(menu.bossButton);
		// The button passes the scene name through LoadingMenu.LevelString, and the loading screen
		// loads that scene after its delay (under 3.1 s here).
		Assert.Equal("boss01_intro", LoadingMenu.LevelString);
		Assert.Equal("LoadingMenu", Application.loadedLevelName);
		Run(3.1f);
		Assert.Equal("boss01_intro", Application.loadedLevelName);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LoadingScreenResolvesTheLevelByNameAndLoadsItsScene()
	{
		CreavuresLevel rolly = Level("w02lvl03", Creavure.Rolly);
		rolly.LoadingLevelText = "The Trunk";
		NewScene();
		// LevelToLoad is cleared so the loading screen has to resolve the level from LevelString
		// among AllTheLevels.
		LoadingMenu.LevelToLoad = null;
		LoadingMenu.LevelString = "w02lvl03";
		LoadingMenu menu = LoadingScene(Level("w01lvl01"), rolly);
		Engine.Step(0.02f);
		// Only Rolly's model and image are shown, and the level text comes from LoadingLevelText.
		Assert.True(menu.Rolly.active && menu.RollyImage.active);
		Assert.False(menu.Bitey.active || menu.PokeyImage.active);
		Assert.Equal("The Trunk", menu.LevelText.Text);
		// The scene has not loaded at 2.5 s but has by 3 s. Meanwhile the progress bar has grown
		// past its 0.001 start.
		Run(2.5f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(menu.ProgressBar.myTransform.localScale.x > 1);
		Run(0.5f);
		Assert.Equal("w02lvl03", Application.loadedLevelName);
		Assert.Empty(Errors);

		// A name no level has: an error, and nothing loads.
		NewScene();
		LoadingMenu.LevelToLoad = null;
		LoadingMenu.LevelString = "w09lvl09";
		LoadingScene(rolly);
		Run(4);
		Assert.Equal("", Application.loadedLevelName);
		// An unknown name logs this exact error and loads nothing.
		Assert.Contains("Unable to load level with name: w09lvl09", Errors);
	}

	[Fact]
	public void EssenceAndMoteCounterShowsTheCountThenFades()
	{
		UIRoot root = NewScene();
		GameObject go = Obj(root.transform, "Counter", false);
		EssenceAndMoteCounter counter = go.AddComponent<EssenceAndMoteCounter>();
		counter.BubbleBackground = W(go.transform, "Bubble", 0.9f, 0.9f, 0.1f, 0.1f, TextAnchor.MiddleCenter, false);
		counter.EssenceIcon = W(go.transform, "Essence", 0.88f, 0.9f, 0.02f, 0.02f, TextAnchor.MiddleCenter, false);
		counter.MoteIcon = W(go.transform, "Mote", 0.88f, 0.88f, 0.02f, 0.02f, TextAnchor.MiddleCenter, false);
		counter.EssenceCountText = L(go.transform, "EssenceCount");
		counter.MoteCountText = L(go.transform, "MoteCount");
		go.active = true;
		// The icons are fully transparent before any count changes.
		Assert.Equal(0f, counter.EssenceIcon.ActiveMaterial.color.a);
		counter.TotalEssence = 12;
		Engine.Step(0.02f);

		// Reached through the static Instance, as game code would be, which the counter sets once
		// it is active.
		EssenceAndMoteCounter.Instance.IncrementEssenceCount();
		EssenceAndMoteCounter.Instance.IncrementEssenceCount();
		Assert.Equal("2/12", counter.EssenceCountText.Text);
		// A change makes the bubble fully opaque. The asserted alphas then fall to 0.5 at 4 s and
		// 0 at 5 s.
		Assert.Equal(1f, counter.BubbleBackground.ActiveMaterial.color.a);
		Run(4);
		Assert.Equal(0.5f, counter.MoteIcon.ActiveMaterial.color.a, 3);
		Assert.Equal(0.5f, counter.EssenceCountText.TextColor.a, 3);
		Run(1);
		Assert.Equal(0f, counter.EssenceIcon.ActiveMaterial.color.a, 3);
		Engine.Step(0.02f);
		// The label's text is also written into its GUIText, which is what is drawn.
		Assert.Equal("2/12", counter.EssenceCountText.guiText.text);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CreditsRollUpFasterWhileJumpIsHeldThenReturnToTheStartMenu()
	{
		NewScene();
		LevelBuilder.Input();
		ScrollingUIRegion roll = new GameObject("Credits").AddComponent<ScrollingUIRegion>();
		// endPoint is set by reflection. The asserted heights show about 1 unit per second
		// normally and about 2 while Jump is held.
		LevelBuilder.Set(roll, "endPoint", 3f);
		Run(1f);
		Assert.InRange(roll.transform.position.y, 0.9f, 1.1f);
		LevelBuilder.Hold(GameInput.Action.Jump);
		Run(0.5f);
		LevelBuilder.Hold(GameInput.Action.Jump, false);
		Assert.InRange(roll.transform.position.y, 1.9f, 2.1f);
		// After reaching the end, the credits wait several seconds, then load the loading scene
		// with "StartMenu" as the level to load.
		Run(1f);
		Assert.Equal("", Application.loadedLevelName);
		Run(4.1f);
		Assert.Equal(LoadingMenu.LOAD_MENU_NAME, Application.loadedLevelName);
		Assert.Equal("StartMenu", LoadingMenu.LevelString);
	}

	[Fact]
	public void QuitButtonQuitsTheGame()
	{
		NewGameMenu menu = NewGameScene(null);
		// The quit button requests an engine quit rather than loading a scene.
		Assert.False(Engine.QuitRequested);
		Click(menu.quitButton);
		Assert.True(Engine.QuitRequested);
	}
}
