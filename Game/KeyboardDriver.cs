/*
 * Keyboard-and-mouse driver that builds directions from the buttons bound to the Up, Down, Left
 * and Right actions, so each axis is only -1, 0 or 1. Mouse movement is sampled separately in
 * Update and FixedUpdate, each with its own previous position, so frame code and physics code get
 * their own deltas. With useMouseForCursor off, cursor queries return zero and no absolute cursor
 * is offered.
 */
using UnityEngine;

public class KeyboardDriver : BaseInputDriver
{
	private const float DEFAULT_THRESHOLD = 0.0f;
	
	[SerializeField] protected bool useMouseForCursor = true;
	
	private Vector2 mouseDelta;
	private Vector2 mouseDeltaFixed;
	private Vector2 lastMouseUpdate;
	private Vector2 lastMouseFixedUpdate;
	private Vector2 mousePosition;
	private Vector2 fixedMousePosition;
	
	public override ControllerType Type { get { return ControllerType.Keyboard; } }

	public override float Vertical
	{
		get
		{
			float retVal = 0f;

			InputButton buttonUp = GetButtonForAction(GameInput.Action.Up);
			InputButton buttonDown = GetButtonForAction(GameInput.Action.Down);
			bool up = buttonUp.GetKey();
			bool down = buttonDown.GetKey();
			
			if (up && down)
			{
				// When both are held the more recently pressed key wins: Up pressed on frame 120
				// and Down on frame 100 gives 1, and presses on the same frame give -1.
				retVal = buttonUp.GetKeyDownFrame() > buttonDown.GetKeyDownFrame() ? 1f : -1f;
			}
			else if (up)
			{
				retVal = 1f;
			}
			else if (down)
			{
				retVal = -1f;
			}

			return retVal;
		}
	}

	public override float Horizontal
	{
		get
		{
			float retVal = 0f;
			
			InputButton buttonLeft = GetButtonForAction(GameInput.Action.Left);
			InputButton buttonRight = GetButtonForAction(GameInput.Action.Right);
			bool right = buttonRight.GetKey();
			bool left = buttonLeft.GetKey();
			
			if (right && left)
			{
				// Same rule as Vertical; a tie gives -1, which is left.
				retVal = buttonRight.GetKeyDownFrame() > buttonLeft.GetKeyDownFrame() ? 1f : -1f;
			}
			else if (right)
			{
				retVal = 1f;
			}
			else if (left)
			{
				retVal = -1f;
			};
			
			return retVal;
		}
	}

	public override void Update()
	{
		base.Update();
		lastMouseUpdate = mousePosition;
		mousePosition = Input.mousePosition;

		// Delta is previous minus current, so moving from x 100 to 110 gives -10.
		mouseDelta = lastMouseUpdate - mousePosition;
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		lastMouseFixedUpdate = fixedMousePosition;
		fixedMousePosition = Input.mousePosition;
		mouseDeltaFixed = lastMouseFixedUpdate - fixedMousePosition;
	}

	public override Vector2 CursorDelta
	{
		get
		{
			Vector2 delta = new Vector2();
			if (useMouseForCursor)
			{
				delta = mouseDelta;
			}
			return delta;
		}
	}
	
	public override Vector2 CursorDeltaFixed
	{
		get
		{
			Vector2 delta = new Vector2();
			if (useMouseForCursor)
			{
				delta = mouseDeltaFixed;
			}
			return delta;
		}
	}

	public override bool HasCursorAbsolute { get { return useMouseForCursor; } }
	
	public override Vector2 CursorAbsolute
	{
		get
		{
			Vector2 pos = new Vector2();

			if (useMouseForCursor)
			{
				pos = Input.mousePosition;
				// Flips y so that it counts from the top of the screen.
				pos.y = Screen.height - pos.y;
			}
			
			return pos;
		}
	}
}
