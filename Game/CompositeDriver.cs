/*
 * Merges several child input drivers into one and forwards initialization and frame and
 * physics-step updates to each child in list order. Boolean and button queries are true if any
 * child reports true. Axis and cursor-delta queries take the first child in list order with a
 * non-zero value. Frame and length queries take the maximum across children. List order therefore
 * sets priority wherever the first non-zero answer wins, and whether any child offers an absolute
 * cursor is captured once during Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompositeDriver : InputDriver
{
  [SerializeField]
  private List<InputDriver> drivers;

  private bool hasCursorAbsolute;

  // ControllerType
  public override ControllerType Type { get { return ControllerType.Composite; } }

  public override void Initialize()
  {
    base.Initialize();

    // Children are initialized here, so each child's HasCursorAbsolute is read after its own
    // setup. The flag is only ever OR-ed in, never cleared.
    for (int i = 0, count = drivers.Count; i < count; i++)
    {
      InputDriver id = drivers[i];
      id.Initialize();
      hasCursorAbsolute = hasCursorAbsolute || id.HasCursorAbsolute;
    }
  }

  /// <summary>
  /// For example, a controllerIndex of 1 yields "CompositeDriver1".
  /// </summary>
  public override string Specifier { get { return "CompositeDriver" + controllerIndex; } }

  // POLLING
  public override bool DirRight
  {
    get {
      bool val = false;
      // The loop stops at the first child reporting true, so later children are not queried. An
      // empty list reads as false.
      for (int i = 0, count = drivers.Count; i < count && !val; i++)
      {
        InputDriver id = drivers[i];
        val = id.DirRight;
      }
      return val;
    }
  }

  public override bool DirLeft
  {
    get {
      bool val = false;
      for (int i = 0, count = drivers.Count; i < count && !val; i++)
      {
        InputDriver id = drivers[i];
        val = id.DirLeft;
      }
      return val;
    }
  }

  public override bool DirUp
  {
    get {
      bool val = false;
      for (int i = 0, count = drivers.Count; i < count && !val; i++)
      {
        InputDriver id = drivers[i];
        val = id.DirUp;
      }
      return val;
    }
  }

  public override bool DirDown
  {
    get {
      bool val = false;
      for (int i = 0, count = drivers.Count; i < count && !val; i++)
      {
        InputDriver id = drivers[i];
        val = id.DirDown;
      }
      return val;
    }
  }

  public override float Horizontal
  {
    get {
      float val = 0;
      // Stops at the first non-zero reading, so an earlier child masks later ones; for example,
      // children reading 0, 0.7 and -1 give 0.7.
      for (int i = 0, count = drivers.Count; i < count && val == 0; i++)
      {
        InputDriver id = drivers[i];
        val = id.Horizontal;
      }
      return val;
    }
  }

  public override float Vertical
  {
    get {
      float val = 0;
      for (int i = 0, count = drivers.Count; i < count && val == 0; i++)
      {
        InputDriver id = drivers[i];
        val = id.Vertical;
      }
      return val;
    }
  }

  // USAGES
  public override bool GetButton(GameInput.Action action)
  {
    bool val = false;
    for (int i = 0, count = drivers.Count; i < count && !val; i++)
    {
      InputDriver id = drivers[i];
      val = id.GetButton(action);
    }
    return val;
  }

  public override bool GetButtonDown(GameInput.Action action)
  {
    bool val = false;
    for (int i = 0, count = drivers.Count; i < count && !val; i++)
    {
      InputDriver id = drivers[i];
      val = id.GetButtonDown(action);
    }
    return val;
  }

  public override bool GetButtonDownFixed(GameInput.Action action)
  {
    bool val = false;
    for (int i = 0, count = drivers.Count; i < count && !val; i++)
    {
      InputDriver id = drivers[i];
      val = id.GetButtonDownFixed(action);
    }
    return val;
  }

  public override int GetButtonDownFrame(GameInput.Action action)
  {
    // Starting at int.MinValue lets any child's value win, and with no children that value is
    // returned unchanged. BaseInputDriver children report -1 for unbound actions, so they lose to
    // any child with a larger frame.
    int val = int.MinValue;
    for (int i = 0, count = drivers.Count; i < count; i++)
    {
      InputDriver id = drivers[i];
      val = MathLib.Max(val, id.GetButtonDownFrame(action));
    }
    return val;
  }

  public override float GetButtonDownLength(GameInput.Action action)
  {
    // Uses the same max-merge as the frame query, starting at float.MinValue, which is also the
    // result when there are no children.
    float val = float.MinValue;
    for (int i = 0, count = drivers.Count; i < count; i++)
    {
      InputDriver id = drivers[i];
      val = MathLib.Max(val, id.GetButtonDownLength(action));
    }
    return val;
  }

  public override bool GetDoubleClick(GameInput.Action action)
  {
    bool val = false;
    for (int i = 0, count = drivers.Count; i < count && !val; i++)
    {
      InputDriver id = drivers[i];
      val = id.GetDoubleClick(action);
    }
    return val;
  }

  public override bool GetDoubleClickFixed(GameInput.Action action)
  {
    bool val = false;
    for (int i = 0, count = drivers.Count; i < count && !val; i++)
    {
      InputDriver id = drivers[i];
      val = id.GetDoubleClickFixed(action);
    }
    return val;
  }

  // STATE TRACKING
  public override void Update()
  {
    base.Update();

    for (int i = 0, count = drivers.Count; i < count; i++)
    {
      InputDriver id = drivers[i];
      id.Update();
    }
  }

  public override void FixedUpdate()
  {
    base.FixedUpdate();

    for (int i = 0, count = drivers.Count; i < count; i++)
    {
      InputDriver id = drivers[i];
      id.FixedUpdate();
    }
  }

  // VERIFICATION & SETTING
  public override Vector2 CursorDelta
  {
    get {
      // Returns the first child delta that MuseExtensions.HardEq does not match against zero, so
      // an earlier child with any movement hides later ones for that frame.
      for (int i = 0, count = drivers.Count; i < count; i++)
      {
        InputDriver id = drivers[i];
        Vector2 d = id.CursorDelta;
        if (!MuseExtensions.HardEq(d, MathLib.V2Zero))
        {
          return d;
        }
      }
      return MathLib.V2Zero;
    }
  }

  public override Vector2 CursorDeltaFixed
  {
    get {
      for (int i = 0, count = drivers.Count; i < count; i++)
      {
        InputDriver id = drivers[i];
        Vector2 d = id.CursorDeltaFixed;
        if (!MuseExtensions.HardEq(d, MathLib.V2Zero))
        {
          return d;
        }
      }
      return MathLib.V2Zero;
    }
  }

  public override bool HasCursorAbsolute
  {
    get { return hasCursorAbsolute; }
  }

  public override Vector2 CursorAbsolute
  {
    get {
      // Defaults to (0, 0) when no child was flagged at Initialize. Otherwise the first child
      // whose HasCursorAbsolute is currently true supplies the position; that check is live, not
      // from the cached flag.
      Vector2 val = new Vector2();
      if (hasCursorAbsolute)
      {
        for (int i = 0, count = drivers.Count; i < count; i++)
        {
          InputDriver id = drivers[i];
          if (id.HasCursorAbsolute)
          {
            val = id.CursorAbsolute;
            break;
          }
        }
      }
      return val;
    }
  }
}
