using UnityEngine;

/// <summary>
/// Raised by a Stunner after it knocks a player back: the NPC it belongs to, the throw and the player hit.
/// </summary>
public delegate void StunnerDelegate(NuevoNPCControl stunner, Vector2 throwPower, PlayerCharacterControl hit);
