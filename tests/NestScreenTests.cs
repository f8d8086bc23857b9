using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The nest's screens (JOBS F4, F8, F12, F14, F17, F18, F20-F25), driven with the mouse through the engine stand-in:
/// UIRoot's picking for the UIWidget screens, the collider and GUI-element mouse messages for the others.
public class NestScreenTests
{
	static readonly Font TextFont = new Font { material = new Material(Shader.Find("Text")) };

	static UIRoot Root()
	{
		GameObject go = new GameObject("UIRoot");
		go.active = false;
		UIRoot root = go.AddComponent<UIRoot>();
		root.guiCam = Obj(go.transform, "GUICamera").AddComponent<Camera>();
		go.active = true;
		return root;
	}

	static GameObject Obj(Transform parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(0, 0, -1);
		go.active = active;
		return go;
	}

	/// A quad widget of type T (in front of its parent), with a collider when it takes the mouse.
	static T W<T>(Transform parent, string name, float x, float y, float w = 0.1f, float h = 0.05f, bool mouse = true) where T : UIWidget
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("UI")) { name = name };
		if (mouse) go.AddComponent<BoxCollider>();
		T widget = go.AddComponent<T>();
		widget.Position = new Vector2(x, y);
		widget.Scale = new Vector2(w, h);
		return widget;
	}

	static UILabel L(Transform parent, string name)
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<GUIText>().font = TextFont;
		return go.AddComponent<UILabel>();
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	static void Point(UIWidget widget)
	{
		Input.SetMousePosition(widget.Root.GUICamera.WorldToScreenPoint(widget.transform.position));
	}

	static void Run(float seconds)
	{
		for (float t = 0; t < seconds - 0.001f; t += 0.05f) Engine.Step(0.05f);
	}

	[Fact]
	public void TipShowsAfterItsDelayWhileTheMouseIsOnItsZone()
	{
		Engine.Reset();
		Input.SetMousePosition(Vector3.zero);
		UIRoot root = Root();
		GameObject panel = Obj(root.transform, "Tip");
		NineGrid tip = panel.AddComponent<NineGrid>();
		Set(tip, "middleLeft", W<UIWidget>(panel.transform, "Left", 0, 0, 0.01f, 0.05f, false));
		Set(tip, "middleCenter", W<UIWidget>(panel.transform, "Center", 0, 0, 0.1f, 0.05f, false));
		Set(tip, "middleRight", W<UIWidget>(panel.transform, "Right", 0, 0, 0.01f, 0.05f, false));
		UILabel content = L(panel.transform, "Content");
		Set(tip, "content", content);
		tip.root.gameObject.SetActiveRecursively(false);
		TipHook zone = W<TipHook>(root.transform, "GameCurrencyTipZone", 0.2f, 0.9f);
		Set(zone, "tip", tip);
		Set(zone, "delayDisplayInSec", 0.5f);
		Set(zone, "tipPosition", new Vector2(0.2f, 0.85f));
		zone.tipText = "Coins";
		Engine.Step(0.05f);

		Point(zone);
		Run(0.3f);
		Assert.False(tip.root.gameObject.active);
		Run(0.3f);
		Assert.True(tip.root.gameObject.active);
		Assert.Equal("Coins", content.Text);
		Assert.Equal(new Vector2(0.2f, 0.85f), tip.root.Position);

		Input.SetMousePosition(Vector3.zero);
		Run(0.1f);
		Assert.False(tip.root.gameObject.active);
	}

	[Fact]
	public void HoldingMBringsTheHudBack()
	{
		Engine.Reset();
		UIRoot root = Root();
		GUIControl control = new GameObject("GUIControl").AddComponent<GUIControl>();
		Set(control, "uiRoot", root);
		control.EnableUI(false);
		Engine.Step(0.05f);
		Assert.False(root.gameObject.active);

		Input.SetKey(KeyCode.M, true);
		Engine.Step(0.05f);
		Input.SetKey(KeyCode.M, false);
		Assert.True(root.gameObject.active);
		Assert.True(root.guiCam.gameObject.active);
	}
}

#if NEST_SCREENS
/// The nest's screens in the nest helper's scene (NestSystemTests), started against the game server stand-in.
public partial class NestSystemTests
{
	/// A screen picture placed by its pixel inset alone (no scale), at depth z (the nearest takes the mouse).
	static GUITexture Gui(Transform parent, string name, float z = 1)
	{
		GameObject go = Obj(parent, name);
		go.transform.localScale = Vector3.zero;
		go.transform.position = new Vector3(0, 0, z);
		return go.AddComponent<GUITexture>();
	}

	static T Gui<T>(Transform parent, string name, float z = 1) where T : Component
	{
		return Gui(parent, name, z).gameObject.AddComponent<T>();
	}

	/// A screen object the nest's lookups find (tagged "Nest").
	static T Tagged<T>(string name) where T : Component
	{
		GUITexture picture = Gui(null, name);
		picture.gameObject.tag = "Nest";
		return picture.gameObject.AddComponent<T>();
	}

	static GameObject Prefab(string bundle, string name) { return (GameObject) MuseBundleLoader.GetBundle(bundle).GetObject(name); }

	/// What the scene holds for the nest's screens: its level manager, the message window's parts, the neighbour-care panel,
	/// the neighbour bar, the cursor mode buttons, the burrow's buttons, the mission column, list, details and rewards.
	void Screens()
	{
		GameObject level = Obj(null, "LevelManager");
		level.tag = "LevelManager";
		level.active = false;
		LevelManager manager = level.AddComponent<WRAP_LevelManager>();
		manager.isNest = true;
		manager.level = new CreavuresLevel { name = "Nest", sceneName = "nest" };
		manager.dynamicObjectSets = new DynamicObjectSet[0];
		level.active = true;
		menu.nestControl.gameObject.AddComponent<CameraTarget>();
		BoxCollider region = Obj(null, "EditRegion").AddComponent<BoxCollider>();
		region.size = new Vector3(1, 20, 80);
		region.center = new Vector3(-5, 5, 0);
		menu.nestControl.editRegion = new Collider[] { region };
		menu.nestControl.transform.position = new Vector3(0, 5, 0);

		GenernalMsgWnd messages = GenernalMsgWnd.Instance;
		messages.winBackground = Gui<WindowBackground>(messages.transform, "Background", 2);
		messages.winTitle = Gui<WindowTitle>(messages.transform, "Title", 3);
		messages.winCloseBtn = Gui<WindowCloseBtn>(messages.transform, "Close", 3);
		messages.yesBtn = Button<GenernalYesBtn>(messages, "Yes", 20);
		messages.okBtn = Button<GenernalOkBtn>(messages, "Ok", 75);
		messages.noBtn = Button<GeneralNoBtn>(messages, "No", 130);

		NeighborCareMsg care = Tagged<NeighborCareMsg>("NeighborCareMsg");
		care.rows = new SingleNeighborCare[care.numOfEachPage];
		for (int i = 0; i < care.rows.Length; i++)
		{
			SingleNeighborCare row = care.rows[i] = Obj(null, "CareRow" + i).AddComponent<SingleNeighborCare>();
			row.SingleNeighborIcon = Gui(row.transform, "Icon", 2);
			row.SingleNeighborName = Hint(row.transform, "Name");
			row.SingleNeighborCareDesc = Hint(row.transform, "Description");
			row.NeighborCareSepLine = Gui(row.transform, "Line", 2);
			row.SingleAcceptBtn = Gui(row.transform, "Accept", 3);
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
		for (int i = 0; i < 3; i++) Gui<NeighborItem>(null, "NeighborSlot" + i, 2);

		HintLabel modeHint = Hint(null, "ModeHint");
		NestMenu.CursorMode[] modes = { NestMenu.CursorMode.SELECT, NestMenu.CursorMode.MOVE, NestMenu.CursorMode.CLEAR };
		for (int i = 0; i < modes.Length; i++)
		{
			GUITexture picture = Gui(null, "Mode" + modes[i], 2);
			picture.pixelInset = new Rect(0, 0, 48, 48);
			MouseModeBtn button = picture.gameObject.AddComponent<MouseModeBtn>();
			button.mode = modes[i];
			button.position = i + 1;
			button.radius = 300;
			button.mouseHintLabel = modeHint;
		}
		MouseCursorMode cursor = Obj(null, "MouseCursorMode").AddComponent<MouseCursorMode>();
		cursor.cursorMove = new Texture2D(48, 48) { name = "CursorMove" };
		cursor.cursorClear = new Texture2D(32, 32) { name = "CursorClear" };
	}

	/// A button of the message window, laid out from the window's top left.
	static T Button<T>(GenernalMsgWnd window, string name, float left) where T : GenernalBtn
	{
		T button = Gui<T>(window.winBackground.transform, name);
		button.left = left;
		button.top = 110;
		button.btnEdges = new GenernalBtnEdge[0];
		button.textLabel = Hint(window.transform, name + "Text");
		return button;
	}

	/// Clicks a screen picture (the mouse messages of GUI elements) at the middle of its rect.
	static void ClickGui(GUIElement element)
	{
		Rect rect = element.GetScreenRect();
		Input.SetMousePosition(new Vector3(rect.x + rect.width / 2, rect.y + rect.height / 2, 0));
		Engine.Step(0.02f);
		Press(true);
		Press(false);
	}

	/// The end of the loading cover, after which the menus are up.
	void Loaded()
	{
		Started();
		Until(() => !NestLoadingPage.Instance.IsShow, "the loading cover to go");
	}

	/// A neighbour tends objects of this server's nests on a connection of their own, as their game would.
	void CaredBy(string carer, params int[] objectIds)
	{
		SmartFoxClientAPI.SmartFoxClient fox = new SmartFoxClientAPI.SmartFoxClient();
		int replies = 0;
		Action<object, string> replied = (reply, type) => replies++;
		SmartFoxClientAPI.SFSEvent.onExtensionResponse += replied;
		try
		{
			fox.Connect("127.0.0.1", server.Port);
			Assert.True(SpinWait.SpinUntil(() => { fox.ProcessEventQueue(); return fox.IsConnected(); }, 10000));
			fox.Login("Nest", carer, "");
			foreach (int id in objectIds)
				fox.SendXtMessage("MuseEvents", "NestObjectHandler.neighborCare", new System.Collections.Hashtable { ["objectId"] = id }, "json");
			Assert.True(SpinWait.SpinUntil(() => { fox.ProcessEventQueue(); return replies == objectIds.Length; }, 10000));
		}
		finally
		{
			SmartFoxClientAPI.SFSEvent.onExtensionResponse -= replied;
			fox.Disconnect();
		}
	}

	static NeighborItem Slot(int neighborId)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(NeighborItem)).Cast<NeighborItem>().Single(n => n.NeighborId == neighborId);
	}

	static MouseModeBtn ModeButton(NestMenu.CursorMode mode)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(MouseModeBtn)).Cast<MouseModeBtn>().Single(b => b.mode == mode);
	}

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
		CaredBy("bob", 2, 5);
		CaredBy("carol", 1);
		Start();
		NeighborCareMsg panel = NeighborCareMsg.Instance;
		Until(() => panel.IsShow, "the neighbours' help");
		Loaded();
		Assert.False(NeighborsMenu.IsShow || MouseCursorMode.IsShow || NestMissionMenu.Instance.IsShow);
		SingleNeighborCare[] rows = panel.rows;
		Assert.Equal("bob", rows[0].SingleNeighborName.text);
		Assert.Equal("Helped you on Lily, Grass Clump, ", rows[0].SingleNeighborCareDesc.text);
		Assert.Equal("Accept", rows[0].SingleAcceptText.text);
		Assert.Equal("carol", rows[1].SingleNeighborName.text);
		Assert.Equal("Helped you on Lily, ", rows[1].SingleNeighborCareDesc.text);
		Assert.Equal("", rows[2].SingleNeighborName.text);

		ClickGui(rows[0].SingleAcceptBtn);
		Until(() => Text("Level") == "Level : 3 Exp : 122", "the accepted help's reward");
		Assert.Contains(MuseSingleton<NestSystem>.Instance.PlantsRemainingTime, t => t.StartsWith("_id:2_r:0_"));
		Frames(0.1f);
		Assert.Equal("carol", rows[0].SingleNeighborName.text);
		Assert.Equal("", rows[1].SingleNeighborName.text);

		ClickGui(rows[0].DeclineBtn.guiTexture);
		Assert.False(panel.IsShow);
		Assert.True(NeighborsMenu.IsShow && MouseCursorMode.IsShow && NestMissionMenu.Instance.IsShow);
		Frames(1);
		Assert.Equal("Level : 3 Exp : 122", Text("Level"));
		Assert.Contains(MuseSingleton<NestSystem>.Instance.PlantsRemainingTime, t => t.StartsWith("_id:1_r:0_"));
	}

	[Fact]
	public void F20_TheModeButtonsSetTheCursorAndStayOnSelectAtANeighbours()
	{
		Start();
		Loaded();
		Frames(1);
		GUITexture move = ModeButton(NestMenu.CursorMode.MOVE).guiTexture;
		Input.SetMousePosition(new Vector3(move.pixelInset.x + 24, move.pixelInset.y + 24, 0));
		Engine.Step(0.02f);
		Assert.Equal("Move", Find("ModeHint").GetComponent<HintLabel>().GetText());
		ClickGui(move);
		Assert.Equal(NestMenu.CursorMode.MOVE, menu.cursorMode);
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

		ClickGui(ModeButton(NestMenu.CursorMode.MOVE).guiTexture);
		ClickGui(Slot(43).guiTexture);
		Assert.Equal(NestMenu.CursorMode.SELECT, menu.cursorMode);
		ClickGui(ModeButton(NestMenu.CursorMode.MOVE).guiTexture);
		Assert.Equal(NestMenu.CursorMode.SELECT, menu.cursorMode);
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 0.3f), move.color);
	}

	[Fact]
	public void F22_TheOkAndYesNoWindowsShowTheirButtonsAndClose()
	{
		Start();
		Loaded();
		GenernalMsgWnd window = GenernalMsgWnd.Instance;
		window.genernalMsgWndType = GenernalMsgWndType.OK;
		window.SetTitle("Message");
		window.Content = "Hello";
		window.IsShow = true;
		Frames(0.1f);
		Assert.Equal(new Rect(1024 * 0.2f, 768 * 0.4f, 200, 150), window.winBackground.guiTexture.pixelInset);
		Assert.Equal(new Rect(204.8f, 307.2f + 150 - 26, 200, 26), window.winTitle.guiTexture.pixelInset);
		Assert.Equal("Message", window.winTitle.guiText.text);
		Assert.Equal("Hello", window.contentText.GetText());
		Assert.Equal(new Rect(204.8f + 75, 307.2f + 150 - 110, 50, 40), window.okBtn.guiTexture.pixelInset);
		Assert.Equal("Ok", window.okBtn.textLabel.GetText());
		Assert.True(window.yesBtn.guiTexture.pixelInset.x < 0);
		ClickGui(window.okBtn.guiTexture);
		Assert.False(window.IsShow);
		Frames(0.1f);
		Assert.True(window.winBackground.guiTexture.pixelInset.x < 0);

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
		Assert.False(window.IsShow);
		ClickNest("_id:3_itemId:3101");
		Frames(0.1f);
		ClickGui(window.yesBtn.guiTexture);
		Assert.False(window.IsShow);
		Until(() => Find("_id:3_itemId:3101") == null, "the bush to go");
	}
}
#endif
