/*
 * Tracks one action bound to up to two keys and turns Unity key polls into held, pressed, released
 * and double-click states. Every query refreshes state at most once per frame, so repeated queries
 * agree. Separate flags latch presses, releases and double clicks for physics code. With
 * DoFixedUpdate called each fixed step, they stay set until a fixed step has run and clear on the
 * next frame. DoUpdate drives key remapping while isBinding is set.
 */
using System;
using UnityEngine;


[Serializable]
public partial class InputButton
{
	private const float doubleClickTime = 0.3f;
	
	private KeyBinding binding;
	
	private bool pressedThisFrame;
	private bool pressedThisFixedUpdate;
	private int fixedUpdateReset;
	private float lastFixedTime;
	private bool heldDown;
	private bool wasHeldDown;
	private bool keyUp;
	private bool keyUpThisFixedUpdate;
	private bool doubleClick;
	private bool doubleClickThisFixedUpdate;
	
	/// <summary>
	/// Slot 0 is keyBinding and slot 1 is keyBinding2; other slot numbers are ignored by the
	/// setters and read back as KeyCode.None.
	/// </summary>
	KeyCode keyBinding;
	KeyCode keyBinding2;
	[SerializeField] bool isBinding;
	int bindingSlot;

	int lastUpdate;
	int lastPressed;
	float heldStartTime;

	public InputButton(KeyBinding binding)
	{
		this.binding = binding;
		BindKey(0, binding.primaryKeyCode);
		BindKey(1, binding.secondaryKeyCode);
	}

	public KeyCode KeyBinding(int bindSlot)
	{
		switch (bindSlot)
		{
			case 0:
				return keyBinding;
			case 1:
				return keyBinding2;
		}
		
		return KeyCode.None;
	}

	public void ClearBinding(int bindSlot)
	{
		switch (bindSlot)
		{
			case 0:
				keyBinding = KeyCode.None;
				break;
			case 1:
				keyBinding2 = KeyCode.None;
				break;
		}
	}
	
	public void RemapButton(int bindSlot)
	{
		isBinding = true;
		bindingSlot = bindSlot;
	}

	public void BindKey(int bindSlot, KeyCode bind)
	{
		switch (bindSlot)
		{
			case 0:
				keyBinding = bind;
				break;
			case 1:
				keyBinding2 = bind;
				break;
		}
	}

	public bool GetKey()
	{
		UpdateIfNeeded();
		return heldDown;
	}

	public bool GetKeyDown()
	{
		UpdateIfNeeded();
		return pressedThisFrame;
	}

	public bool GetFixedKeyDown()
	{
		ResetFixedUpdateIfNeeded();
		return pressedThisFixedUpdate;
	}
	
	public bool GetKeyUp()
	{
		UpdateIfNeeded();
		return keyUp;
	}
	
	public bool GetFixedKeyUp()
	{
		ResetFixedUpdateIfNeeded();
		return keyUpThisFixedUpdate;
	}

	public int GetKeyDownFrame()
	{
		UpdateIfNeeded();
		return lastPressed;
	}

	public float GetKeyLength()
	{
		float retVal = 0f;
		UpdateIfNeeded();
		if (heldDown)
		{
			retVal = Time.time - heldStartTime;
		}
		return retVal;
	}

	public bool GetDoubleClick()
	{
		UpdateIfNeeded();
		return doubleClick;
	}
	
	public bool GetFixedDoubleClick()
	{
		ResetFixedUpdateIfNeeded();
		return doubleClickThisFixedUpdate;
	}

	public void DoUpdate()
	{
		if (isBinding)
		{
			if (KeyTest(bindingSlot))
			{
				isBinding = false;
			}
		}
		
		UpdateIfNeeded();
	}
	
	public void DoFixedUpdate()
	{
		UpdateIfNeeded();
		// Schedules the fixed-step flags to clear on the first refresh of the next frame, after
		// this step has had its chance to read them.
		fixedUpdateReset = Time.frameCount +1;
	}
	
	public KeyBinding Binding
	{
		get
		{
			return binding;
		}
	}

	private bool UpdateIfNeeded()
	{
		bool update = lastUpdate != Time.frameCount;
		if (update)
		{
			UpdateInput();
		}
		return update;
	}

	private bool ResetFixedUpdateIfNeeded()
	{
		// Resets only when this frame was already refreshed and a new fixed step has begun since,
		// so a later fixed step in the same frame does not see the same press again.
		bool resetting = !UpdateIfNeeded() && lastFixedTime != Time.fixedTime;
		if (resetting)
		{
			ResetFixedUpdate();
		}
		return resetting;
	}
	
	private void ResetFixedUpdate()
	{
		pressedThisFixedUpdate = false;
		keyUpThisFixedUpdate = false;
		doubleClickThisFixedUpdate = false;
	}
	
	void UpdateInput()
	{
		lastUpdate = Time.frameCount;
		lastFixedTime = Time.fixedTime;

		if (Time.frameCount == fixedUpdateReset)
		{
			ResetFixedUpdate();
		}

		// While wasHeldDown is set and either key is still down, pressedThisFrame stays false, so
		// pressing the second key while the first is held gives no new press.
		if (keyBinding2 != KeyCode.None)
		{
			heldDown = Input.GetKey(keyBinding) || Input.GetKey(keyBinding2);
			if (!wasHeldDown)
			{
				pressedThisFrame = Input.GetKeyDown (keyBinding) || Input.GetKeyDown(keyBinding2);
			}
			else
			{
				if (heldDown)
				{
					pressedThisFrame = false;
				}
				else
				{
					pressedThisFrame = Input.GetKeyDown (keyBinding) || Input.GetKeyDown(keyBinding2);
				}
			}
		}
		else
		{
			heldDown = Input.GetKey(keyBinding);
			pressedThisFrame = Input.GetKeyDown(keyBinding);
		}

		doubleClick = false;
		keyUp = false;
		
		if (pressedThisFrame)
		{
			// Compares with the previous press's start time before it is overwritten below; a
			// press 0.2 s after the last one sets both double-click flags.
			if (Time.time - heldStartTime < doubleClickTime)
			{
				doubleClick = true;
				doubleClickThisFixedUpdate = true;
			}
			
			heldStartTime = Time.time;
			lastPressed = Time.frameCount;
			wasHeldDown = true;
			pressedThisFixedUpdate = true;
		}

		// A release is reported once, on the first refresh after a press where no bound key is
		// held.
		if (wasHeldDown && !heldDown)
		{
			keyUp = true;
			keyUpThisFixedUpdate = true;
			wasHeldDown = false;
		}
	}
}
