using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelBuilder;

/// The input devices (D39) as a level's MuseInput holds them: the first player's composite driver of keyboard, joystick
/// and touch screen, with the game's key bindings; keys, axes and the mouse (as touches) set on the engine's Input.
public class InputTests
{
	/// Records, at each fixed step, whether the first player's driver saw a Special press in that step.
	class FixedProbe : MonoBehaviour
	{
		public readonly List<bool> seen = new List<bool>();
		void FixedUpdate() { seen.Add(MuseInput.Instance[1].GetButtonDownFixed(GameInput.Action.Special)); }
	}

	static KeyboardDriver keyboard;
	static JoystickDriver joystick;
	static TouchInputDriver touch;

	/// A level whose input holds the composite driver.
	static InputDriver Player()
	{
		Level(new Vector3(0, 0.5f, 0), Creavure.Zappy);
		keyboard = new KeyboardDriver();
		joystick = new JoystickDriver();
		touch = new TouchInputDriver();
		List<KeyBinding> keys = new List<KeyBinding>(), pad = new List<KeyBinding>();
		foreach (KeyValuePair<GameInput.Action, KeyCode> k in Keys)
		{
			keys.Add(new KeyBinding { action = k.Key, primaryKeyCode = k.Value, secondaryKeyCode = k.Key == GameInput.Action.Jump ? KeyCode.W : KeyCode.None });
			pad.Add(new KeyBinding { action = k.Key, primaryKeyCode = KeyCode.JoystickButton0 + (int) k.Key });
		}
		Set(keyboard, "bindings", keys);
		Set(keyboard, "useMouseForCursor", false);
		Set(joystick, "bindings", pad);
		Set(joystick, "controllerIndex", 1);
		Set(joystick, "threshold", new Vector2(0.25f, 0.25f));
		WRAP_CompositeDriver composite = new WRAP_CompositeDriver();
		Set(composite, "drivers", new List<InputDriver> { keyboard, joystick, touch });
		Set(MuseInput.Instance, "_inputDrivers", new List<InputDriver> { composite });
		Engine.Step(Frame);
		return MuseInput.Instance[1];
	}

	static void Key(KeyCode key, bool down) { UnityEngine.Input.SetKey(key, down); }

	[Fact]
	public void KeysAndTheJoystickDriveTheSameActionsAndTheFirstDriverWins()
	{
		InputDriver player = Player();
		Key(KeyCode.RightArrow, true);
		Engine.Step(Frame);
		Assert.Equal(1f, player.Horizontal);
		Assert.True(player.DirRight);
		Key(KeyCode.LeftArrow, true);
		Engine.Step(Frame);
		Assert.Equal(-1f, player.Horizontal);
		Key(KeyCode.RightArrow, false);
		Key(KeyCode.LeftArrow, false);
		UnityEngine.Input.SetAxis("Joystick1Axis1", 0.6f);
		UnityEngine.Input.SetAxis("Joystick1Axis2", 0.2f);
		Engine.Step(Frame);
		Assert.Equal(0.6f, player.Horizontal);
		Assert.True(player.DirRight);
		Assert.False(player.DirUp);
		Key(KeyCode.LeftArrow, true);
		Engine.Step(Frame);
		Assert.Equal(-1f, player.Horizontal);

		Key(KeyCode.JoystickButton0 + (int) GameInput.Action.Special, true);
		Engine.Step(Frame);
		Assert.True(player.GetButtonDown(GameInput.Action.Special));
		Assert.Equal(Time.frameCount, player.GetButtonDownFrame(GameInput.Action.Special));
		Assert.Equal(ControllerType.Composite, player.Type);
		Assert.Equal("Joystick1", joystick.Specifier);
	}

	[Fact]
	public void ASecondKeyForAnActionDoesNotPressItAgainWhileTheFirstIsHeld()
	{
		InputDriver player = Player();
		Key(KeyCode.Space, true);
		Engine.Step(Frame);
		Assert.True(player.GetButtonDown(GameInput.Action.Jump));
		Key(KeyCode.W, true);
		Engine.Step(Frame);
		Assert.True(player.GetButton(GameInput.Action.Jump));
		Assert.False(player.GetButtonDown(GameInput.Action.Jump));
		Engine.Step(0.5f);
		Assert.Equal(0.52f, player.GetButtonDownLength(GameInput.Action.Jump), 3);
	}

	[Fact]
	public void TwoPressesWithinAThirdOfASecondAreADoubleClick()
	{
		InputDriver player = Player();
		foreach (float gap in new[] { 0.2f, 0.4f })
		{
			Engine.Step(1f);
			Key(KeyCode.LeftArrow, true);
			Engine.Step(Frame);
			Key(KeyCode.LeftArrow, false);
			Engine.Step(gap - Frame);
			Key(KeyCode.LeftArrow, true);
			Engine.Step(Frame);
			Assert.Equal(gap < 0.3f, player.GetDoubleClick(GameInput.Action.Left));
			Assert.Equal(gap < 0.3f, player.GetDoubleClickFixed(GameInput.Action.Left));
			Key(KeyCode.LeftArrow, false);
		}
	}

	[Fact]
	public void APressIsSeenByExactlyOneFixedStepEvenBetweenSteps()
	{
		Player();
		FixedProbe probe = new GameObject("Probe").AddComponent<FixedProbe>();
		Key(KeyCode.LeftControl, true);
		Engine.Step(0.06f);
		Assert.Equal(new[] { true, false, false }, probe.seen.ToArray());

		Key(KeyCode.LeftControl, false);
		Engine.Step(Frame);
		probe.seen.Clear();
		Key(KeyCode.LeftControl, true);
		Engine.Step(0.005f);
		Assert.Empty(probe.seen);
		Engine.Step(0.015f);
		Engine.Step(Frame);
		Assert.Equal(new[] { true, false }, probe.seen.ToArray());
	}

	[Fact]
	public void RemappingBindsTheNextKeyPressedToTheSlot()
	{
		InputDriver player = Player();
		InputButton jump = new InputButton(new KeyBinding { action = GameInput.Action.Jump, primaryKeyCode = KeyCode.Space });
		jump.RemapButton(0);
		UnityEngine.Input.SetMouseButton(0, true);
		Engine.Step(Frame);
		jump.DoUpdate();
		Assert.Equal(KeyCode.Space, jump.KeyBinding(0));
		Key(KeyCode.J, true);
		Engine.Step(Frame);
		jump.DoUpdate();
		Assert.Equal(KeyCode.J, jump.KeyBinding(0));
		Key(KeyCode.K, true);
		Engine.Step(Frame);
		jump.DoUpdate();
		Assert.Equal(KeyCode.J, jump.KeyBinding(0));
		Assert.True(jump.GetKey());
	}

	[Fact]
	public void TheMouseActsAsATouchThatPressesTheOnScreenButtonUnderIt()
	{
		InputDriver player = Player();
		PauseMenu pause = CreatureTests.Hud();
		GameObject go = new GameObject("JumpButton");
		go.active = false;
		GUITexture texture = go.AddComponent<GUITexture>();
		go.transform.position = new Vector3(0.9f, 0.1f, 0);
		texture.pixelInset = new Rect(-64, -64, 128, 128);
		go.AddComponent<TouchInputButton>().associatedAction = GameInput.Action.Jump;
		go.active = true;
		Engine.Step(Frame);

		UnityEngine.Input.SetMousePosition(new Vector3(0.9f * Screen.width + 10, 0.1f * Screen.height, 0));
		UnityEngine.Input.SetMouseButton(0, true);
		Engine.Step(Frame);
		Assert.Equal(1, Emulator_MouseToTouch.touchCount);
		Touch first = Emulator_MouseToTouch.GetTouch(0);
		Assert.Equal(TouchPhase.Began, first.phase);
		Assert.True(player.GetButton(GameInput.Action.Jump) && player.GetButtonDown(GameInput.Action.Jump));
		Engine.Step(Frame);
		Assert.True(player.GetButton(GameInput.Action.Jump));
		Assert.False(player.GetButtonDown(GameInput.Action.Jump));

		UnityEngine.Input.SetMousePosition(new Vector3(200, 200, 0));
		Engine.Step(Frame);
		Assert.False(player.GetButton(GameInput.Action.Jump));
		UnityEngine.Input.SetMouseButton(0, false);
		Engine.Step(Frame);
		Assert.Equal(TouchPhase.Ended, Emulator_MouseToTouch.GetTouch(0).phase);
		Assert.Equal(ControllerType.TouchScreen, touch.Type);
	}
}
