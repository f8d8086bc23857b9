/*
 * Asset pairing a game action with a primary and secondary key; InputButton copies both into its
 * slots 0 and 1 when constructed.
 */
using UnityEngine;

[System.Serializable]
public class KeyBinding : ScriptableObject
{
	public GameInput.Action action;
	[SerializeField] protected KeyCode _primaryKeyCode;
	[SerializeField] protected KeyCode _secondaryKeyCode;

	public KeyCode primaryKeyCode
	{
		get { return _primaryKeyCode; }
		set { _primaryKeyCode = value; }
	}

	public KeyCode secondaryKeyCode
	{
		get { return _secondaryKeyCode; }
		set { _secondaryKeyCode = value; }
	}

	protected virtual void OnEnable() { }
}
