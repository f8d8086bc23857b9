using System;
using UnityEngine;

public partial class InputButton
{
	/// <summary>
	/// While remapping: binds the first key pressed this frame to the slot and reports that the
	/// remap is done. Mouse buttons are skipped, so the click that started the remap is not taken.
	/// </summary>
	private bool KeyTest(int bindSlot)
	{
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
		{
			if (key != KeyCode.None && (key < KeyCode.Mouse0 || key > KeyCode.Mouse6) && Input.GetKeyDown(key))
			{
				BindKey(bindSlot, key);
				return true;
			}
		}
		return false;
	}
}
