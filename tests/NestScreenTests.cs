/*
 * Builds the nest scene's screens and then drives them with the mouse, reading back texts, rects,
 * show flags and the nest's objects. Screens and MissionScreens attach pictures, labels and
 * buttons to the menus' singletons and to tagged or parentless objects, each placed by pixel inset
 * and depth. ClickGui is the click path for GUI elements, and Loaded waits out the loading cover.
 * CaredBy runs before Start and uses a separate server connection to leave neighbour help waiting.
 * Many assertions depend on layout numbers set here and on the 1024 by 768 screen that the rects
 * imply.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The nest's screens (JOBS F4, F8, F12, F14, F17, F18, F20-F25) in the nest scene of NestSystemTests, started against the
/// game server stand-in and driven with the mouse through the engine stand-in: UIRoot's picking for the UIWidget screens,
/// the mouse messages of colliders and GUI elements for the others.
public partial class NestSystemTests
{
	/// A screen picture placed by its pixel inset alone (no scale), at depth z (the nearest takes the mouse).
	static GUITexture Gui(Transform parent, string name, float z = 1)
	{
		GameObject go = Obj(parent, name);
		go.transform.localScale = Vector3.zero;
		// The world position is set after parenting, so z is the given depth whatever the parent
		// is.
		go.transform.position = new Vector3(0, 0, z);
		return go.AddComponent<GUITexture>();
	}

	static T Gui<T>(Transform parent, string name, float z = 1) where T : Component
	{
		// T goes on the picture's own object, so its guiTexture is this picture and clicks on the
		// picture reach it.
		return Gui(parent, name, z).gameObject.AddComponent<T>();
	}

	/// A screen object the nest's lookups find (tagged "Nest").
	static T Tagged<T>(string name, float z = 1) where T : Component
	{
		GUITexture picture = Gui(null, name, z);
		// Parentless, so the tag lookup finds it at the scene root.
		picture.gameObject.tag = "Nest";
		return picture.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The cast throws if the bundle holds an object of another type under that name.
	/// </summary>
	static GameObject Prefab(string bundle, string name) { return (GameObject) MuseBundleLoader.GetBundle(bundle).GetObject(name); }

	/// What the scene holds for the nest's screens: its level manager, the message window's parts, the neighbour-care panel,
	/// the neighbour bar, the cursor mode buttons, the burrow's buttons, the mission column, list, details and rewards.
	void Screens()
	{
		GameObject level = Obj(null, "LevelManager");
		level.tag = "LevelManager";
		// The object stays inactive while the manager is added and filled in. Its activation-time
		// code therefore sees isNest, the level and an empty, non-null set list.
		level.active = false;
		LevelManager manager = level.AddComponent<WRAP_LevelManager>();
		manager.isNest = true;
		manager.level = new CreavuresLevel { name = "Nest", sceneName = "nest" };
		manager.dynamicObjectSets = new DynamicObjectSet[0];
		level.active = true;
		menu.nestControl.gameObject.AddComponent<CameraTarget>();
		// A box of size (1, 20, 80) about the centre (-5, 5, 0) spans y from -5 to 15 and z from
		// -40 to 40. F21 expects the view to stop between 14.5 and 15 in y, at this top edge.
		BoxCollider region = Obj(null, "EditRegion").AddComponent<BoxCollider>();
		region.size = new Vector3(1, 20, 80);
		region.center = new Vector3(-5, 5, 0);
		menu.nestControl.editRegion = new Collider[] { region };
		// The view starts at y 5, the middle of the region's height.
		menu.nestControl.transform.position = new Vector3(0, 5, 0);

		GenernalMsgWnd messages = GenernalMsgWnd.Instance;
		messages.winBackground = Gui<WindowBackground>(messages.transform, "Background", 2);
		messages.winTitle = Gui<WindowTitle>(messages.transform, "Title", 3);
		messages.winCloseBtn = Gui<WindowCloseBtn>(messages.transform, "Close", 3);
		// The three buttons differ only in their left offsets of 20, 75 and 130. With the window
		// at x 204.8, the Ok button lands at 279.8, as F22 checks.
		messages.yesBtn = Button<GenernalYesBtn>(messages, "Yes", 20);
		messages.okBtn = Button<GenernalOkBtn>(messages, "Ok", 75);
		messages.noBtn = Button<GeneralNoBtn>(messages, "No", 130);

		NeighborCareMsg care = Tagged<NeighborCareMsg>("NeighborCareMsg");
		// The row count comes from the panel's own page size. F14 reads three rows, the third of
		// them empty.
		care.rows = new SingleNeighborCare[care.numOfEachPage];
		for (int i = 0; i < care.rows.Length; i++)
		{
			SingleNeighborCare row = care.rows[i] = Obj(null, "CareRow" + i).AddComponent<SingleNeighborCare>();
			row.SingleNeighborIcon = Gui(row.transform, "Icon", 2);
			row.SingleNeighborName = Hint(row.transform, "Name");
			row.SingleNeighborCareDesc = Hint(row.transform, "Description");
			row.NeighborCareSepLine = Gui(row.transform, "Line", 2);
			row.SingleAcceptBtn = Gui(row.transform, "Accept", 3);
			// The accept handler sits on the Accept picture's object, so ClickGui on
			// SingleAcceptBtn reaches it.
			row.AcceptBtn = row.SingleAcceptBtn.gameObject.AddComponent<NeighborCareAcceptBtn>();
			row.SingleAcceptText = Hint(row.transform, "AcceptText");
			row.DeclineBtn = Gui<NeighborCareDeclineBtn>(row.transform, "Decline", 3);
			row.DeclineBtn.textLabel = Hint(row.transform, "DeclineText");
			row.DeclineLeftEndTexture = Gui(row.transform, "DeclineLeft", 3);
			row.DeclineRightEndTexture = Gui(row.transform, "DeclineRight", 3);
		}

		NeighborsMenu neighbors = Obj(null, "NeighborsMenu").AddComponent<NeighborsMenu>();
		neighbors.gameObject.tag = "Nest";
		Hint(neighbors.transform, "NeighborText");
		Gui(null, "NeighborIndicator", 2);
		// Three parentless slots. Slot picks one by the neighbour id the menu assigns: in F8, 43
		// leads to bob's nest and 42 leads back home.
		for (int i = 0; i < 3; i++) Gui<NeighborItem>(null, "NeighborSlot" + i, 2);

		HintLabel modeHint = Hint(null, "ModeHint");
		NestMenu.CursorMode[] modes = { NestMenu.CursorMode.SELECT, NestMenu.CursorMode.MOVE, NestMenu.CursorMode.CLEAR };
		for (int i = 0; i < modes.Length; i++)
		{
			GUITexture picture = Gui(null, "Mode" + modes[i], 2);
			// A 48-by-48 inset, so F20 hovers at 24, 24 within it to hit the middle.
			picture.pixelInset = new Rect(0, 0, 48, 48);
			MouseModeBtn button = picture.gameObject.AddComponent<MouseModeBtn>();
			button.mode = modes[i];
			button.position = i + 1;
			button.radius = 300;
			// All three buttons share one hint label, which shows the hovered mode's name, "Move"
			// in F20.
			button.mouseHintLabel = modeHint;
		}
		MouseCursorMode cursor = Obj(null, "MouseCursorMode").AddComponent<MouseCursorMode>();
		// F20 looks for these texture names among the drawn labels, so renaming them breaks its
		// checks.
		cursor.cursorMove = new Texture2D(48, 48) { name = "CursorMove" };
		cursor.cursorClear = new Texture2D(32, 32) { name = "CursorClear" };
		MissionScreens();

		InventoryUI burrow = menu.inventoryUI;
		Widget<BurrowBtn>(hud.transform, "BurrowBtn", 0.9f, 0.02f, 0.08f, 0.08f);
		Widget<CloseBtn>(burrow.transform, "CloseBtn", 0.02f, 0.9f, 0.05f, 0.06f);
		burrow.gameObject.AddComponent<BagWindow>();
		BagTabBtn stamina = Widget<BagTabBtn>(burrow.bagControl.transform, "StaminaTab", 0.25f, 0.5f, 0.1f, 0.1f);
		stamina.itemType = "stamina";
		// The stamina tab's four part arrays are set empty through Set, and the shop's window
		// holds two icons.
		foreach (string parts in new[] { "burrowParts", "marketParts", "burrowText", "marketText" }) Set(stamina, parts, new UIButtonPart[0]);
		Set(burrow.shopControl, "countPerWin", 2);
		Widget<BagLeftBtn>(burrow.transform, "BagLeftBtn", 0.02f, 0.7f, 0.05f, 0.06f);
		Widget<BagRightBtn>(burrow.transform, "BagRightBtn", 0.93f, 0.7f, 0.05f, 0.06f);

		GameObject panel = Obj(hud.transform, "Tip");
		panel.layer = hud.gameObject.layer;
		// The tip is built inactive, filled with three middle pieces and a content label, then
		// activated. Its root is then hidden recursively, so the tip starts hidden and only the
		// zone's delay shows it.
		panel.active = false;
		NineGrid tip = panel.AddComponent<NineGrid>();
		foreach (string piece in new[] { "middleLeft", "middleCenter", "middleRight" }) Set(tip, piece, Widget<UIWidget>(panel.transform, piece, 0, 0, 0.01f, 0.05f));
		Set(tip, "content", Label(panel.transform, "TipText"));
		panel.active = true;
		tip.root.gameObject.SetActiveRecursively(false);
		TipHook zone = Widget<TipHook>(hud.transform, "GameCurrencyTipZone", 0.2f, 0.9f, 0.1f, 0.05f);
		Set(zone, "tip", tip);
		// With a 0.5 s delay, F24 finds the tip hidden after 0.3 s on the zone and shown after 0.6
		// s, at the tipPosition (0.2, 0.85).
		Set(zone, "delayDisplayInSec", 0.5f);
		Set(zone, "tipPosition", new Vector2(0.2f, 0.85f));
		// GUIControl gets the hud as its root, which F25 hides and brings back.
		Set(Obj(null, "GUIControl").AddComponent<GUIControl>(), "uiRoot", hud);
	}

	/// The mission column's buttons, the list (its tiles, arrows and close button), the details and the reward panel, on the
	/// menus' objects; the mission icons as the "Nest" bundle holds them.
	static void MissionScreens()
	{
		foreach (string icon in new[] { "Lily", "Neighbor", "Feathers", "Bush", "Hovel", "Squirrel", "Briars" })
		{
			GameObject prefab = Prefab("Nest", "Icon_Mission_" + icon);
			// A prefab that already has a GUITexture is skipped, so repeated setup never adds a
			// second one to the same bundle object.
			if (prefab.GetComponent<GUITexture>() != null) continue;
			prefab.transform.localScale = Vector3.zero;
			// The texture is named after the prefab, which is how F17 sees "Icon_Mission_Neighbor"
			// as the details' icon.
			prefab.AddComponent<GUITexture>().texture = new Texture2D(121, 121) { name = prefab.name };
		}
		// This name is what F17 finds on the fifth column button's texture.
		NestMissionMenu.Instance.moreMissionImg = new Texture2D(56, 56) { name = "MoreMissions" };
		NestMissionMenu.Instance.LineIndicator.sharedMaterial = new Material(Shader.Find("Line"));
		// Five column buttons. F17 reads their order values as 0 to 4, with the last one showing
		// MoreMissions.
		for (int i = 0; i < 5; i++) Gui<NestMissionBtn>(null, "MissionBtn" + i, 2);
		Hint(null, "MissionHintText");

		MoreMissionMenu list = MoreMissionMenu.Instance;
		// The list's panel sits at depth 1, its tiles and arrows at 3 and its close button at 6.
		// The details and rewards panels sit at 4, their pieces at 5 and their buttons at 6.
		Panel(list.gameObject);
		list.titleTexture = Gui(null, "Title", 2);
		list.titleSeperator = Gui(null, "Separator", 2);
		list.titleText = Obj(null, "TitleText").AddComponent<GUIText>();
		// Six tiles make one page. F17's seven missions need a second page, which holds a single
		// tile.
		for (int i = 0; i < 6; i++)
		{
			MoreMissionBtn tile = Gui<MoreMissionBtn>(null, "MoreMission" + i, 3);
			// Name looks this child up by its exact name.
			Hint(tile.transform, "MoreMissionBtnName");
			Gui<MoreMissionBtnCompleteImg>(tile.transform, "MoreMissionBtnCompleteImg");
		}
		Tagged<MoreMissionLeftArrow>("LeftArrow", 3);
		Tagged<MoreMissionRightArrow>("RightArrow", 3);
		Tagged<MoreMissionCloseBtn>("MissionsClose", 6);

		DetailedMissionMenu details = DetailedMissionMenu.Instance;
		Panel(details.gameObject, 4);
		details.titleTexture = Gui(null, "Title", 4);
		details.titleSeperator = Gui(null, "Separator", 4);
		details.titleText = Hint(null, "TitleText");
		details.descriptionText = Hint(null, "Description");
		details.missionNameText = Obj(null, "Name").AddComponent<GUIText>();
		details.missionIcon = Gui(null, "Icon", 5);
		details.goalTexts = new HintLabel[3];
		// Three goal slots. Each icon gets its own rank text and completion picture below.
		details.goalIcons = new GoalIcon[3];
		for (int i = 0; i < 3; i++)
		{
			details.goalTexts[i] = Hint(null, "Goal" + i);
			details.goalIcons[i] = Gui<GoalIcon>(null, "GoalIcon" + i, 5);
			details.goalIcons[i].rankNumGuiText = Hint(null, "GoalRank" + i);
			details.goalIcons[i].completeGuiTexture = Gui(null, "GoalCheck" + i, 5);
		}
		details.okBtnTexture = Gui(null, "Ok", 6);
		// The ok picture carries its handler, so ClickGui on okBtnTexture closes the details.
		details.okBtnTexture.gameObject.AddComponent<DetailedMissionOkBtn>();
		details.okBtnText = Hint(null, "OkText");

		MissionRewardUI rewards = MissionRewardUI.Instance;
		Panel(rewards.gameObject, 4);
		rewards.titleTexture = Gui(null, "Title", 4);
		rewards.titleSeperator = Gui(null, "Separator", 4);
		rewards.titleText = Hint(null, "TitleText");
		// Three reward rows. F18 expects two filled and the third empty.
		rewards.AllRewardItems = new MissionRewardItem[3];
		for (int i = 0; i < 3; i++)
		{
			MissionRewardItem row = rewards.AllRewardItems[i] = Obj(null, "Reward" + i).AddComponent<MissionRewardItem>();
			row.rewardItemText = Hint(null, "RewardText" + i);
			row.rewardItemIcon = Gui(null, "RewardIcon" + i, 5);
		}
		Tagged<RewardUiCloseBtn>("RewardsClose", 6);
	}

	/// A menu's own picture: the menu's object drawn by its pixel inset at depth z.
	static void Panel(GameObject menu, float z = 1)
	{
		// The menu's own object becomes its picture, placed by inset at depth z as in Gui, but
		// without reparenting.
		menu.transform.position = new Vector3(0, 0, z);
		menu.transform.localScale = Vector3.zero;
		menu.AddComponent<GUITexture>();
	}

	/// A button of the message window, laid out from the window's top left.
	static T Button<T>(GenernalMsgWnd window, string name, float left) where T : GenernalBtn
	{
		// Parented under the window's background, with a top of 110 for every button. In F22 this
		// gives an inset y of 307.2 + 150 - 110 = 347.2.
		T button = Gui<T>(window.winBackground.transform, name);
		button.left = left;
		button.top = 110;
		// Given no edge pieces, the button draws only its picture and text label.
		button.btnEdges = new GenernalBtnEdge[0];
		button.textLabel = Hint(window.transform, name + "Text");
		return button;
	}

	/// Clicks a screen picture (the mouse messages of GUI elements) at the middle of its rect.
	static void ClickGui(GUIElement element)
	{
		Rect rect = element.GetScreenRect();
		// The mouse goes to the centre of the screen rect. For example, the Ok button at (279.8,
		// 347.2, 50, 40) is clicked at (304.8, 367.2).
		Input.SetMousePosition(new Vector3(rect.x + rect.width / 2, rect.y + rect.height / 2, 0));
		// One frame passes with the mouse in place before the press, so the element is hovered
		// when the press and release arrive.
		Engine.Step(0.02f);
		Press(true);
		Press(false);
	}

	/// The end of the loading cover, after which the menus are up.
	void Loaded()
	{
		Started();
		// Started comes first, and the menus are only asserted once the cover has gone.
		Until(() => !NestLoadingPage.Instance.IsShow, "the loading cover to go");
	}

	/// A neighbour tends objects of this server's nests on a connection of their own, as their game would.
	void CaredBy(string carer, params int[] objectIds)
	{
		// A second client of its own, so the care arrives from another user's connection.
		SmartFoxClientAPI.SmartFoxClient fox = new SmartFoxClientAPI.SmartFoxClient();
		int replies = 0;
		Action<object, string> replied = (reply, type) => replies++;
		// Replies are counted through the static event. The finally removes the handler so later
		// events are not counted.
		SmartFoxClientAPI.SFSEvent.onExtensionResponse += replied;
		try
		{
			fox.Connect("127.0.0.1", server.Port);
			// Events are handled only when ProcessEventQueue runs, so each poll pumps the queue.
			// SpinUntil gives up after 10 s and the assert then fails.
			Assert.True(SpinWait.SpinUntil(() => { fox.ProcessEventQueue(); return fox.IsConnected(); }, 10000));
			fox.Login("Nest", carer, "");
			foreach (int id in objectIds)
				fox.SendXtMessage("MuseEvents", "NestObjectHandler.neighborCare", new System.Collections.Hashtable { ["objectId"] = id }, "json");
			// Waits for one reply per id; with no ids it returns at once.
			Assert.True(SpinWait.SpinUntil(() => { fox.ProcessEventQueue(); return replies == objectIds.Length; }, 10000));
		}
		finally
		{
			SmartFoxClientAPI.SFSEvent.onExtensionResponse -= replied;
			fox.Disconnect();
		}
	}

	static List<T> All<T>(Func<T, float> order) where T : Component
	{
		// OrderBy is stable, so a constant key such as n => 0 keeps the order FindObjectsOfType
		// returned.
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(order).ToList();
	}

	/// <summary>
	/// Reads "" until the tile's page is filled, which F17 uses as "not loaded yet".
	/// </summary>
	static string Name(MoreMissionBtn tile) { return tile.transform.FindChild("MoreMissionBtnName").GetComponent<HintLabel>().GetText(); }

	static List<int> Listed(BagBehavior list) { return Icons(list).Select(i => i.itemID).ToList(); }

	static NeighborItem Slot(int neighborId)
	{
		// Single throws if no slot, or more than one, has the id.
		return All<NeighborItem>(n => 0).Single(n => n.NeighborId == neighborId);
	}

	static MouseModeBtn ModeButton(NestMenu.CursorMode mode)
	{
		return All<MouseModeBtn>(b => 0).Single(b => b.mode == mode);
	}

	/// <summary>
	/// Visiting bob swaps the player's nest objects for his, disables the burrow and shows the
	/// visiting message. Slot 42 reverses all of this with "Welcome back".
	/// </summary>
	[Fact]
	public void F8_ANeighboursNestIsVisitedAndHomeAgain()
	{
		Start();
		Loaded();
		GenernalMsgWnd window = GenernalMsgWnd.Instance;
		ClickGui(Slot(43).guiTexture);
		Until(() => Find("_id:21_itemId:3001") != null, "bob's nest");
		Assert.Null(Find("_id:1_itemId:3001"));
		Assert.Equal(43, MuseSingleton<AccountSystem>.Instance.viewingNeighborId);
		Assert.False(menu.inventoryUI.EnableUI);
		Assert.False(window.IsShow);
		// The message is not up when bob's nest appears; it is showing 1.6 s later.
		Frames(1.6f);
		Assert.True(window.IsShow);
		Assert.Equal("Visiting Neighbor's Nest", window.winTitle.guiText.text);
		Assert.Equal("You are now visiting bob's nest", window.Content);
		ClickGui(window.okBtn.guiTexture);

		ClickGui(Slot(42).guiTexture);
		Until(() => Find("_id:1_itemId:3001") != null, "my nest again");
		Assert.Null(Find("_id:21_itemId:3001"));
		Assert.True(menu.inventoryUI.EnableUI);
		Frames(1.6f);
		Assert.Equal("Welcome back", window.Content);
	}

	[Fact]
	public void F14_NeighboursHelpIsReadAcceptedAndDeclined()
	{
		// Runs before Start, so help from bob and from carol is already waiting. The help panel
		// therefore opens before the loading cover goes.
		CaredBy("bob", 2, 5);
		CaredBy("carol", 1);
		Start();
		NeighborCareMsg panel = NeighborCareMsg.Instance;
		Until(() => panel.IsShow, "the neighbours' help");
		Loaded();
		// While the panel is up, the neighbours, cursor modes and missions stay hidden.
		Assert.False(NeighborsMenu.IsShow || MouseCursorMode.IsShow || NestMissionMenu.Instance.IsShow);
		SingleNeighborCare[] rows = panel.rows;
		Assert.Equal("bob", rows[0].SingleNeighborName.text);
		// Each helped object adds its name followed by ", ", hence the trailing separator.
		Assert.Equal("Helped you on Lily, Grass Clump, ", rows[0].SingleNeighborCareDesc.text);
		Assert.Equal("Accept", rows[0].SingleAcceptText.text);
		Assert.Equal("carol", rows[1].SingleNeighborName.text);
		Assert.Equal("Helped you on Lily, ", rows[1].SingleNeighborCareDesc.text);
		Assert.Equal("", rows[2].SingleNeighborName.text);

		ClickGui(rows[0].SingleAcceptBtn);
		Until(() => Text("Level") == "Level : 3 Exp : 122", "the accepted help's reward");
		// Accepting bob's help reaches object 2, whose remaining-time entry now starts
		// "_id:2_r:0_".
		Assert.Contains(MuseSingleton<NestSystem>.Instance.PlantsRemainingTime, t => t.StartsWith("_id:2_r:0_"));
		Frames(0.1f);
		// The page refills after an accept: carol moves up to row 0 and row 1 empties.
		Assert.Equal("carol", rows[0].SingleNeighborName.text);
		Assert.Equal("", rows[1].SingleNeighborName.text);

		ClickGui(rows[0].DeclineBtn.guiTexture);
		Assert.False(panel.IsShow);
		Assert.True(NeighborsMenu.IsShow && MouseCursorMode.IsShow && NestMissionMenu.Instance.IsShow);
		// A second after declining, the level and experience are unchanged, so the decline grants
		// nothing.
		Frames(1);
		Assert.Equal("Level : 3 Exp : 122", Text("Level"));
	}

	[Fact]
	public void F20_TheModeButtonsSetTheCursorAndStayOnSelectAtANeighbours()
	{
		Start();
		Loaded();
		Frames(1);
		GUITexture move = ModeButton(NestMenu.CursorMode.MOVE).guiTexture;
		// Offset 24 is the middle of the 48-pixel inset set in Screens.
		Input.SetMousePosition(new Vector3(move.pixelInset.x + 24, move.pixelInset.y + 24, 0));
		Engine.Step(0.02f);
		Assert.Equal("Move", Find("ModeHint").GetComponent<HintLabel>().GetText());
		ClickGui(move);
		Assert.Equal(NestMenu.CursorMode.MOVE, menu.cursorMode);
		// In Move mode the system cursor is hidden and the CursorMove texture is drawn in its
		// place.
		Assert.False(Screen.showCursor);
		Assert.True(menu.nestControl.EditMode);
		Assert.Contains(GUIState.LastFrame, d => d.kind == "Label" && d.text == "CursorMove");
		ClickGui(ModeButton(NestMenu.CursorMode.CLEAR).guiTexture);
		Assert.Equal(NestMenu.CursorMode.CLEAR, menu.cursorMode);
		Assert.Contains(GUIState.LastFrame, d => d.kind == "Label" && d.text == "CursorClear");
		ClickGui(ModeButton(NestMenu.CursorMode.SELECT).guiTexture);
		Assert.Equal(NestMenu.CursorMode.SELECT, menu.cursorMode);
		Assert.True(Screen.showCursor);
		Assert.False(menu.nestControl.EditMode);

		// Move is chosen at home, and the visit then resets it to Select. While visiting, a Move
		// click is ignored and the button is dimmed to 0.3 grey at 0.3 alpha.
		ClickGui(ModeButton(NestMenu.CursorMode.MOVE).guiTexture);
		ClickGui(Slot(43).guiTexture);
		Assert.Equal(NestMenu.CursorMode.SELECT, menu.cursorMode);
		ClickGui(ModeButton(NestMenu.CursorMode.MOVE).guiTexture);
		Assert.Equal(NestMenu.CursorMode.SELECT, menu.cursorMode);
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 0.3f), move.color);
	}

	[Fact]
	public void F21_InEditModeTheViewMovesWithTheScreenEdgesInsideTheNest()
	{
		Start();
		Loaded();
		Frames(1);
		ClickGui(ModeButton(NestMenu.CursorMode.MOVE).guiTexture);
		Transform view = menu.nestControl.transform;
		Vector3 start = view.position;
		// (512, 760) lies near the top of the 768-pixel-high screen, and the view moves up in y
		// while its z stays fixed.
		Input.SetMousePosition(new Vector3(512, 760, 0));
		Frames(0.5f);
		Assert.True(view.position.y > start.y);
		Assert.Equal(start.z, view.position.z);
		Frames(5);
		// Five more seconds bring y to the edit region's top at 15.
		Assert.InRange(view.position.y, 14.5f, 15f);
		Input.SetMousePosition(new Vector3(1000, 740, 0));
		Vector3 inCorner = view.position;
		Frames(0.5f);
		// At (1000, 740) the view does not move at all.
		Assert.Equal(inCorner, view.position);
		Input.SetMousePosition(new Vector3(20, 384, 0));
		Frames(0.5f);
		// At the left edge, (20, 384), the view moves toward smaller z.
		Assert.True(view.position.z < inCorner.z);

		ClickGui(ModeButton(NestMenu.CursorMode.SELECT).guiTexture);
		Vector3 selected = view.position;
		Input.SetMousePosition(new Vector3(20, 384, 0));
		Frames(0.5f);
		// Back in Select mode, the same edge leaves the view still.
		Assert.Equal(selected, view.position);
	}

	[Fact]
	public void F23_TheLoadingCoverCountsFadesAndLetsThePlayersIn()
	{
		Start();
		// The entrance, the player prefab and the camera control are added after Start. The prefab
		// comes from LevelBuilder's private static PlayerPrefab method, invoked with no target and
		// no arguments.
		LevelBuilder.Gate<LevelEntrance>("Entrance", new Vector3(0, 1, 20)).gameObject.tag = "LevelEntrance";
		LevelManager.Instance.playerPrefab = (GameObject) typeof(LevelBuilder).GetMethod("PlayerPrefab", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		mainCam.gameObject.AddComponent<WRAP_CameraControl>();
		NestLoadingPage cover = NestLoadingPage.Instance;
		Until(() => cover.descriptionText.GetText() == "Loading loots.", "the loots' step");
		// The loots step shows between 92 and 99 percent, with the cover spanning the whole 1024
		// by 768 screen.
		Assert.InRange(cover.Percentage, 92, 99);
		Assert.Equal(new Rect(0, 0, 1024, 768), cover.guiTexture.pixelInset);
		Until(() => cover.Percentage == 100, "the count to reach 100");
		Frames(1.6f);
		// 1.6 s after reaching 100, the cover is part way through its fade and still shown, and no
		// players exist yet.
		Assert.InRange(cover.guiTexture.color.a, 0.3f, 0.7f);
		Assert.True(cover.IsShow);
		Assert.Empty(LevelManager.GetPlayers());
		Until(() => !cover.IsShow, "the cover to fade");
		Frames(0.1f);
		// Once hidden, the cover's inset is moved off screen with zero size.
		Assert.Equal(new Rect(-1000, -1000, 0, 0), cover.guiTexture.pixelInset);
		Assert.Equal(new[] { Creavure.Bitey, Creavure.Pokey }, LevelManager.GetPlayers().Select(p => p.CurrentCreavure));
		Assert.True(NeighborsMenu.IsShow && MouseCursorMode.IsShow && NestMissionMenu.Instance.IsShow);
	}

	[Fact]
	public void F17_TheMissionColumnTheListPagesAndAMissionsDetails()
	{
		Start("dave", 45);
		Loaded();
		Frames(3);
		List<NestMissionBtn> column = All<NestMissionBtn>(b => b.order);
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, column.Select(b => b.order));
		// Every column button sits at x 20, so hovering at x 40, 40 above the first button's inset
		// y, points at the first button.
		Assert.All(column, b => Assert.Equal(20, b.guiTexture.pixelInset.x));
		Assert.Equal("MoreMissions", column[4].guiTexture.texture.name);
		Input.SetMousePosition(new Vector3(40, column[0].guiTexture.pixelInset.y + 40, 0));
		Engine.Step(0.02f);
		Assert.Equal("Green Thumb", Find("MissionHintText").GetComponent<HintLabel>().GetText());

		ClickGui(column[4].guiTexture);
		MoreMissionMenu list = MoreMissionMenu.Instance;
		Assert.True(list.IsShow);
		// The key orders tiles by column and then by order. For example, column 1 order 2 gives
		// 12, which sorts after column 0's keys, as long as Order stays below 10.
		List<MoreMissionBtn> tiles = All<MoreMissionBtn>(t => t.Column * 10 + t.Order);
		Until(() => tiles.All(t => Name(t) != ""), "the list's first page");
		Assert.Equal("MISSIONS", list.titleText.text);
		Assert.Equal(new[] { "Green Thumb", "Good Neighbour", "Feather Collector", "Gardener", "Builder", "Squirrel Friend" }, tiles.Select(Name));
		ClickGui(Find("RightArrow").guiTexture);
		Until(() => Name(tiles[0]) == "Briar Cutter", "the second page");
		Frames(1);
		// The second page fills only its first tile and moves the rest off screen to negative x.
		Assert.All(tiles.Skip(1), t => Assert.True(t.guiTexture.pixelInset.x < 0));
		ClickGui(Find("LeftArrow").guiTexture);
		Until(() => Name(tiles[1]) == "Good Neighbour", "the first page again");

		ClickGui(tiles[1].guiTexture);
		DetailedMissionMenu details = DetailedMissionMenu.Instance;
		Until(() => details.titleText.GetText() == "Good Neighbour", "the mission's details");
		Assert.Equal("Help your neighbours three times.", details.descriptionText.GetText());
		// The goal text keeps its fixed spacing before the 0/3 count.
		Assert.Equal("Help a neighbour     0/3", details.goalTexts[0].GetText());
		Assert.Equal("1", details.goalIcons[0].rankText);
		Assert.Equal("Icon_Mission_Neighbor", details.missionIcon.texture.name);
		Assert.Equal("okay!", details.okBtnText.GetText());
		ClickGui(details.okBtnTexture);
		Assert.False(details.IsShow);
		Assert.True(list.IsShow);
		ClickGui(Find("MissionsClose").guiTexture);
		Assert.False(list.IsShow);
		Assert.True(NestMissionMenu.Instance.IsShow && menu.inventoryUI.EnableUI);
	}

	[Fact]
	public void F18_AProgressHintThenAFinishedMissionsRewards()
	{
		Start();
		Loaded();
		Frames(3);
		// Clicking the player's lily makes progress on mission 1, Green Thumb.
		ClickNest("_id:1_itemId:3001");
		HintLabel progress = NestMissionMenu.Instance.NewProgressText;
		Until(() => progress.GetText() == "New Progress!", "the progress hint");
		NestMissionBtn green = All<NestMissionBtn>(b => b.order).Single(b => b.MissionId == 1);
		// The hint sits 65 pixels to the right of Green Thumb's column button.
		Assert.Equal(green.guiTexture.pixelInset.x + 65, progress.guiText.pixelOffset.x);
		Assert.True(NestMissionMenu.Instance.LineIndicator.enabled);

		Inventory.SendUseItem(3001, 7);
		MissionRewardUI rewards = MissionRewardUI.Instance;
		Until(() => rewards.IsShow, "the mission to be completed");
		// While the rewards show, the column and the burrow are hidden.
		Assert.False(NestMissionMenu.Instance.IsShow || menu.inventoryUI.EnableUI);
		Until(() => rewards.AllRewardItems[0].RewardItemText != "", "the rewards");
		Assert.Equal("Rewards", rewards.titleText.GetText());
		Assert.Equal(new[] { "1. Reward: 50  Coins", "2. Reward: 10  Exp", "" }, rewards.AllRewardItems.Select(r => r.RewardItemText));
		// The progress hint is cleared once the mission completes.
		Assert.Equal("", progress.GetText());
		ClickGui(Find("RewardsClose").guiTexture);
		Assert.False(rewards.IsShow);
		Assert.True(NestMissionMenu.Instance.IsShow && menu.inventoryUI.EnableUI);
		// The next mission, id 3, joins the column after the rewards close.
		Until(() => NestMissionMenu.Instance.GetMissionById(3) != null, "the next mission");
	}

	[Fact]
	public void F4_TheBurrowOpensItsTabsSwitchAndTheListScrolls()
	{
		Start();
		Loaded();
		InventoryUI burrow = menu.inventoryUI;
		Click(hud.GetComponentsInChildren<BurrowBtn>()[0]);
		// Opening the burrow shows the bag alone and hides the cursor modes and missions. The bag
		// starts on a list holding item 201.
		Assert.True(burrow.Show);
		Assert.False(burrow.ShowShop || MouseCursorMode.IsShow || NestMissionMenu.Instance.IsShow);
		Assert.Equal(new[] { 201 }, Listed(burrow.bagControl));
		Click(burrow.bagControl.GetComponentsInChildren<BagTabBtn>().Single(t => t.itemType == "plants"));
		Assert.Equal(new[] { 3001 }, Listed(burrow.bagControl));
		Assert.Equal(new[] { 3001, 3002 }, Listed(burrow.shopControl));
		Click(burrow.bagControl.GetComponentsInChildren<BagTabBtn>().Single(t => t.itemType == "stamina"));
		// Each tab rebuilds both lists: plants give 3001 in the bag and 3001, 3002 in the shop,
		// and stamina gives 201 to 203 in the shop.
		Assert.Equal(new[] { 201, 202, 203 }, Listed(burrow.shopControl));
		// With room for no icon, the bag's one item scrolls: its buttons slide the list one icon on and back.
		Set(burrow.bagControl, "countPerWin", 0);
		Click(burrow.bagControl.GetComponentsInChildren<BagTabBtn>().Single(t => t.itemType == "stamina"));
		UIWidget bagIcons = burrow.bagControl.IconList;
		Click(burrow.GetComponentsInChildren<BagRightBtn>()[0]);
		Frames(0.5f);
		Assert.Equal(-0.1f, bagIcons.Position.x, 3);
		Assert.False(burrow.bagControl.isSliding);
		Click(burrow.GetComponentsInChildren<BagLeftBtn>()[0]);
		Frames(0.5f);
		Assert.Equal(0, bagIcons.Position.x, 3);

		Click(burrow.marketButton);
		Assert.True(burrow.ShowShop);
		UIWidget icons = burrow.shopControl.IconList;
		Input.SetMousePosition(new Vector3(600, 600, 0));
		Press(true);
		// Five moves of 30 pixels, from 570 down to 450, drag 150 pixels. The list stops at -0.1
		// and CanDragLeft turns false.
		for (int x = 570; x >= 450; x -= 30)
		{
			Input.SetMousePosition(new Vector3(x, 600, 0));
			Engine.Step(0.02f);
		}
		Assert.Equal(-0.1f, icons.Position.x, 3);
		Assert.False(burrow.shopControl.CanDragLeft);
		Press(false);
		Frames(0.5f);
		Assert.Equal(-0.1f, icons.Position.x, 3);
		Press(true);
		Input.SetMousePosition(new Vector3(480, 600, 0));
		Engine.Step(0.02f);
		// Dragging 30 pixels back to the right moves the list by 30/1024 of the screen, to about
		// -0.0707. After release it settles back at 0 within half a second.
		Assert.Equal(-0.1f + 30 / 1024f, icons.Position.x, 3);
		Press(false);
		Frames(0.5f);
		Assert.Equal(0, icons.Position.x, 3);
		// Scrolled again, the shop list starts over when a bag tab rebuilds it.
		Press(true);
		// A drag through six positions, from 600 to 450.
		for (int x = 600; x >= 450; x -= 30)
		{
			Input.SetMousePosition(new Vector3(x, 600, 0));
			Engine.Step(0.02f);
		}
		Press(false);
		Click(hud.GetComponentsInChildren<BurrowBtn>()[0]);
		Click(burrow.bagControl.GetComponentsInChildren<BagTabBtn>().Single(t => t.itemType == "stamina"));
		Frames(0.5f);
		Assert.Equal(0, icons.Position.x, 3);

		Click(hud.GetComponentsInChildren<BurrowBtn>()[0]);
		// The burrow button, pressed again, leaves the shop hidden, and the close button hides the
		// burrow and brings back the cursor modes and missions.
		Assert.False(burrow.ShowShop);
		Click(burrow.GetComponentsInChildren<CloseBtn>()[0]);
		Assert.False(burrow.Show);
		Assert.True(MouseCursorMode.IsShow && NestMissionMenu.Instance.IsShow);

		// A closed burrow's lists take no clicks: the bag's dew drop is not used, the shop's is not bought.
		int dewDrops = Inventory.GetItemCount(201);
		string coins = Text("GameCurrency");
		Click(Icons(burrow.bagControl).Single(i => i.itemID == 201));
		Click(Icons(burrow.shopControl).Single(i => i.itemID == 201));
		Frames(1);
		// Neither the dew drop count nor the coin text changes, so neither click went through.
		Assert.Equal(dewDrops, Inventory.GetItemCount(201));
		Assert.Equal(coins, Text("GameCurrency"));
	}

	[Fact]
	public void F12_AnObjectMovesToAnotherZoneButNotToOneOfTheWrongType()
	{
		Start();
		Loaded();
		Frames(1);
		ClickGui(ModeButton(NestMenu.CursorMode.MOVE).guiTexture);
		GameObject lily = Find("_id:1_itemId:3001");
		ClickNest(lily.name);
		// Clicking the lily in Move mode picks it up and hides the neighbours and cursor modes
		// until it is put down.
		Assert.True(lily.GetComponent<NestObjectType>().isMoving);
		Assert.False(NeighborsMenu.IsShow || MouseCursorMode.IsShow);
		PointAt(Find("_PlantZone:7").transform.position);
		// While it is moving, the lily follows the pointer onto zone 7's position.
		Assert.Equal(Find("_PlantZone:7").transform.position, lily.transform.position);
		Press(true);
		Press(false);
		Assert.False(lily.GetComponent<NestObjectType>().isMoving);
		Assert.Equal(Find("_PlantZone:7").transform.position, lily.transform.position);
		// Placing the lily records it in zone 7 and empties zone 1, the zone it was taken from.
		Assert.Equal(new[] { lily.name }, NestMenu.PlantZoneItemMap["_PlantZone:7"]);
		Assert.Empty(NestMenu.PlantZoneItemMap["_PlantZone:1"]);
		Assert.True(NeighborsMenu.IsShow && MouseCursorMode.IsShow);

		ClickNest(lily.name);
		PointAt(Find("_PlantZone:12").transform.position);
		Press(true);
		Press(false);
		// Zone 12 refuses the lily. Nothing is recorded there and the lily keeps moving.
		Assert.Empty(NestMenu.PlantZoneItemMap["_PlantZone:12"]);
		Assert.True(lily.GetComponent<NestObjectType>().isMoving);
		PointAt(new Vector3(0, 5.5f, 7.5f));
		Press(true);
		Press(false);
		Assert.False(lily.GetComponent<NestObjectType>().isMoving);
		// Clicking away from any zone puts the lily back in zone 7, its last zone.
		Assert.Equal(Find("_PlantZone:7").transform.position, lily.transform.position);
		Assert.Equal(new[] { lily.name }, NestMenu.PlantZoneItemMap["_PlantZone:7"]);
		Assert.True(NeighborsMenu.IsShow && MouseCursorMode.IsShow);
	}

	[Fact]
	public void F24_ATipShowsAfterItsDelayWhileTheMouseIsOnItsZone()
	{
		Start();
		// Started without waiting for the cover; the tip works while the cover may still be up.
		Started();
		TipHook zone = hud.GetComponentsInChildren<TipHook>()[0];
		NineGrid tip = hud.GetComponentsInChildren<NineGrid>(true)[0];
		// The mouse goes to the corner first, so pointing at the zone counts as a fresh entry.
		Input.SetMousePosition(Vector3.zero);
		PointAt(zone);
		Frames(0.3f);
		Assert.False(tip.root.gameObject.active);
		Frames(0.3f);
		// 0.3 s is under the 0.5 s delay and 0.6 s is over it.
		Assert.True(tip.root.gameObject.active);
		Assert.Equal("Coins", tip.contentText);
		Assert.Equal(new Vector2(0.2f, 0.85f), tip.root.Position);
		Input.SetMousePosition(Vector3.zero);
		Frames(0.1f);
		// Leaving the zone hides the tip within 0.1 s.
		Assert.False(tip.root.gameObject.active);
	}

	[Fact]
	public void F25_HoldingMBringsTheHudBack()
	{
		Start();
		Started();
		GUIControl control = (GUIControl) UnityEngine.Object.FindObjectOfType(typeof(GUIControl));
		control.EnableUI(false);
		Frames(0.1f);
		Assert.False(hud.gameObject.active);
		Input.SetKey(KeyCode.M, true);
		// Holding M for one 0.05 s step is enough. Both the hud and its camera are active after
		// the key is released.
		Engine.Step(0.05f);
		Input.SetKey(KeyCode.M, false);
		Assert.True(hud.gameObject.active && hud.guiCam.gameObject.active);
	}

	[Fact]
	public void HoverHintsSayWhatAClickWouldDo()
	{
		Start();
		Loaded();
		HintLabel hint = Find("HintText").GetComponent<HintLabel>();
		GameObject ripe = Find("_id:1_itemId:3001");
		PointAt(ripe.transform.position);
		// A ripe lily reads "Harvest" with a green outline. An unripe one reads its seconds to
		// ripen with a red outline.
		Assert.Equal("Harvest", hint.GetText());
		Renderer outline = ripe.transform.FindChild("Nest_Lily_Outline").renderer;
		Assert.True(outline.enabled);
		Assert.Equal(new Color(0, 1, 0, 0), outline.material.GetColor("_Color"));
		PointAt(Find("_id:2_itemId:3001").transform.position);
		Assert.Matches("^Ready in [0-9]+ Secs\\.$", hint.GetText());
		Assert.Equal(new Color(1, 0, 0, 0), Find("_id:2_itemId:3001").transform.FindChild("Nest_Lily_Outline").renderer.material.GetColor("_Color"));
		PointAt(Find("_id:4_itemId:3201").transform.position);
		// Item 3201 offers clearing.
		Assert.Equal("Clear it", hint.GetText());

		ClickGui(Slot(43).guiTexture);
		Until(() => Find("_id:27_itemId:3101") != null, "bob's nest");
		PointAt(Find("_id:22_itemId:3001").transform.position);
		// At bob's, his lily can be tended but item 3101 cannot.
		Assert.Equal("Help to tend it", hint.GetText());
		PointAt(Find("_id:27_itemId:3101").transform.position);
		Assert.Equal("You cannot tend it", hint.GetText());
	}

	[Fact]
	public void F22_TheOkAndYesNoWindowsShowTheirButtonsAndClose()
	{
		Start();
		Loaded();
		GenernalMsgWnd window = GenernalMsgWnd.Instance;
		// Set up directly as an OK window with a title and content, then shown.
		window.genernalMsgWndType = GenernalMsgWndType.OK;
		window.SetTitle("Message");
		window.Content = "Hello";
		window.IsShow = true;
		Frames(0.1f);
		// The background sits at 20% and 40% of the 1024 by 768 screen, which is (204.8, 307.2),
		// and is 200 by 150.
		Assert.Equal(new Rect(1024 * 0.2f, 768 * 0.4f, 200, 150), window.winBackground.guiTexture.pixelInset);
		// The title runs along the top edge, 26 high: 307.2 + 150 - 26 = 431.2.
		Assert.Equal(new Rect(204.8f, 307.2f + 150 - 26, 200, 26), window.winTitle.guiTexture.pixelInset);
		Assert.Equal("Message", window.winTitle.guiText.text);
		Assert.Equal("Hello", window.contentText.GetText());
		Assert.Equal(new Rect(204.8f + 75, 307.2f + 150 - 110, 50, 40), window.okBtn.guiTexture.pixelInset);
		Assert.Equal("Ok", window.okBtn.textLabel.GetText());
		// In OK mode the Yes button is moved to negative x.
		Assert.True(window.yesBtn.guiTexture.pixelInset.x < 0);
		ClickGui(window.okBtn.guiTexture);
		Assert.False(window.IsShow);
		Frames(0.1f);
		// After closing, the background too moves off screen.
		Assert.True(window.winBackground.guiTexture.pixelInset.x < 0);

		// Clear mode is set directly. Clicking the bush then asks to confirm the sale in a Yes/No
		// window.
		menu.cursorMode = NestMenu.CursorMode.CLEAR;
		ClickNest("_id:3_itemId:3101");
		Frames(0.1f);
		Assert.Equal(GenernalMsgWndType.YesNo, window.genernalMsgWndType);
		Assert.Equal("Confirm sell", window.winTitle.guiText.text);
		Assert.Equal("No", window.noBtn.textLabel.GetText());
		ClickGui(window.noBtn.guiTexture);
		Assert.False(window.IsShow);
		ClickNest("_id:3_itemId:3101");
		Frames(0.1f);
		ClickGui(window.winCloseBtn.guiTexture);
		// Both No and the close button dismiss the window and keep the bush.
		Assert.False(window.IsShow);
		ClickNest("_id:3_itemId:3101");
		Frames(0.1f);
		ClickGui(window.yesBtn.guiTexture);
		Assert.False(window.IsShow);
		// Yes dismisses the window, and the bush is then removed from the nest.
		Until(() => Find("_id:3_itemId:3101") == null, "the bush to go");
	}
}
