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
