/*
 * Turns a serialized list of key bindings into per-action button objects, drives every button's
 * frame and physics-step updates, and answers action queries through the button stored for that
 * action. Initialize must run before Update, FixedUpdate or any query, because it creates both the
 * button list and the action-indexed lookup array. An action with no binding reads as not pressed,
 * and as -1 for frame and length queries.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseInputDriver : InputDriver
{
  [SerializeField]
  protected Vector2 cursorSensitivity = new Vector2(1, 1);

  private List<InputButton> buttons;
  [SerializeField]
  private List<KeyBinding> bindings;
  private InputButton[] actionsToButtons;

  public override void Initialize()
  {
    base.Initialize();

    buttons = new List<InputButton>();

    System.Type actionType = typeof(GameInput.Action);
    // The lookup array gets one slot per enum value and is indexed by the action's integer value.
    // A slot stays null until a binding for that action registers.
    int count = System.Enum.GetValues(actionType).Length;
    actionsToButtons = new InputButton[count];

    foreach (KeyBinding kb in bindings)
    {
      RegisterBinding(kb);
    }
  }

  public override void Update()
  {
    base.Update();

    for (int i = 0, count = buttons.Count; i < count; i++)
    {
      buttons[i].DoUpdate();
    }
  }

  public override void FixedUpdate()
  {
    base.FixedUpdate();

    for (int i = 0, count = buttons.Count; i < count; i++)
    {
      buttons[i].DoFixedUpdate();
    }
  }

  // USAGES
  public override bool GetButton(GameInput.Action action) { return ActionIsRegistered(action) && GetButtonForAction(action).GetKey(); }
  public override bool GetButtonDown(GameInput.Action action) { return ActionIsRegistered(action) && GetButtonForAction(action).GetKeyDown(); }
  public override bool GetButtonDownFixed(GameInput.Action action) { return ActionIsRegistered(action) && GetButtonForAction(action).GetFixedKeyDown(); }
  /// <summary>
  /// Unbound actions give -1 here and -1f for length, so they lose to any larger value when
  /// CompositeDriver takes the maximum.
  /// </summary>
  public override int GetButtonDownFrame(GameInput.Action action) { return ActionIsRegistered(action) ? GetButtonForAction(action).GetKeyDownFrame() : -1; }
  public override float GetButtonDownLength(GameInput.Action action) { return ActionIsRegistered(action) ? GetButtonForAction(action).GetKeyLength() : -1f; }
  public override bool GetDoubleClick(GameInput.Action action) { return ActionIsRegistered(action) ? GetButtonForAction(action).GetDoubleClick() : false; }
  public override bool GetDoubleClickFixed(GameInput.Action action) { return ActionIsRegistered(action) ? GetButtonForAction(action).GetFixedDoubleClick() : false; }


  // VERIFICATION & SETTING
  public override Vector2 CursorDelta
  {
    get {
      // Reuses the axes as the cursor delta, scaled per axis; for example Horizontal 0.5 with
      // sensitivity (2, 1) gives x = 1.
      return new Vector2(Horizontal * cursorSensitivity.x, Vertical * cursorSensitivity.y);
    }
  }
  public override bool HasCursorAbsolute
  {
    get { return false; }
  }
  public override Vector2 CursorAbsolute
  {
    get { return MathLib.V2Zero; }
  }


  protected InputButton GetButtonForAction(GameInput.Action action)
  {
    return actionsToButtons[(int)action];
  }

  protected bool ActionIsRegistered(GameInput.Action action)
  {
    return GetButtonForAction(action) != null;
  }

  /// <summary>
  /// A second binding for the same action replaces the lookup slot. Both buttons stay in the list
  /// and keep being updated.
  /// </summary>
  private void RegisterBinding(KeyBinding binding)
  {
    InputButton nb = new InputButton(binding);
    actionsToButtons[(int)binding.action] = nb;
    buttons.Add(nb);
  }
}
