/*
 * Serves as the InputDriver for touch screens and answers button queries from the TouchInputButton
 * registered for each action. Initialize sets the static instance and allocates one slot per
 * GameInput.Action. Buttons register from their own Update through Instance and do their own
 * polling, so this driver's Update and FixedUpdate are empty. An unregistered action reads as not
 * pressed, frame -1 and length 0. Motion is written through the Motion property and read back as
 * Horizontal and Vertical, and cursor values come from the first touch.
 */
using UnityEngine;
using System;

public class TouchInputDriver : InputDriver
{
    public const int MAX_TOUCHES = 11;
    
    // prevancy pattern implementation
    //=====================================================
    private static TouchInputDriver instance = null;

    public static TouchInputDriver Instance { get { return instance; } }
    //=====================================================

    protected bool updateRan;

    // Being InputDriver
    public override ControllerType Type { get { return ControllerType.TouchScreen; } }
    public override void Initialize()
    {
        instance = this;
        base.Initialize();

        // The slots are indexed by (int)action, so every action value must be below the element
        // count.
        actionToButton = new TouchInputButton[MuseEnums.NumEnumElements<GameInput.Action>()];
    }

    public void OnDisable()
    {
        // Clearing the instance makes the buttons skip their Update until a driver initializes
        // again.
        instance = null;
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
    }

    private TouchInputButton[] actionToButton = null;

    public override bool GetButton(GameInput.Action action)
    {
        // A Unity object reference tests false when it is null or destroyed, so such a slot counts
        // as unregistered.
        if (actionToButton[(int)action])
            return actionToButton[(int)action].ButtonDown;
        return false;
    }

    public override bool GetButtonDown(GameInput.Action action)
    {
        if (actionToButton[(int)action])
            return actionToButton[(int)action].DownThisUpdate;
        return false;
    }

    public override bool GetButtonDownFixed(GameInput.Action action)
    {
        if (actionToButton[(int)action])
            return actionToButton[(int)action].DownThisFixedUpdate;
        return false;
    }

    public override int GetButtonDownFrame(GameInput.Action action)
    {
        if (actionToButton[(int)action])
            return actionToButton[(int)action].ButtonDownFrame;
        // -1 marks an action with no registered button, since real frame counts are never
        // negative.
        return -1;
    }

    public override float GetButtonDownLength(GameInput.Action action)
    {
        if (actionToButton[(int)action])
            return actionToButton[(int)action].ButtonDownLength;
        return 0.0f;
    }

    public override bool GetDoubleClick(GameInput.Action action)
    {
        return false;
    }

    public override bool GetDoubleClickFixed(GameInput.Action action)
    {
        return false;
    }

    public void ButtonWentDown(GameInput.Action action)
    {
    }

    public void ButtonWentUp(GameInput.Action action)
    {
    }

    private Vector2 motion = new Vector2();
    public override float Horizontal { get { return motion.x; } }
    public override float Vertical { get { return motion.y; } }
    public Vector2 Motion { get { return motion; } set { motion = value; } }

    public override Vector2 CursorDelta
    {
        get
        {
            Vector2 v = new Vector2();
            
            // A delta is reported only while the first touch is in the Moved phase, and is zero
            // otherwise.
            if (Input.touchCount > 0)
            {
                Touch touch = Emulator_MouseToTouch.GetTouch(0);
                if (touch.phase == TouchPhase.Moved)
                    v = touch.deltaPosition;
            }

            return v;
        }
    }

    public override Vector2 CursorDeltaFixed
    {
        get
        {
            return CursorDelta;
        }
    }

    public override bool HasCursorAbsolute { get { return true; } }
    public override Vector2 CursorAbsolute
    {
        get
        {
            Vector2 v = new Vector2();

            if (Input.touchCount > 0)
                v = Emulator_MouseToTouch.GetTouch(0).position;

            return v; 
        }
    }

    private TouchInputButton GetButtonForAction(GameInput.Action action)
    {
        return actionToButton[(int)action];
    }

    private bool Supports(GameInput.Action action)
    {
        return GetButtonForAction(action) != null;
    }

    // End InputDriver

    public void RegisterTouchInputButton(TouchInputButton button, GameInput.Action action)
    {
        // Registering again for the same action replaces the earlier button.
        actionToButton[(int)action] = button;
    }
}
