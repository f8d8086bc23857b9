using UnityEngine;

/// <summary>
/// Handles an animation event a logic strategy registered by its signal name.
/// </summary>
public delegate void CharacterAnimationSignalHandler(NuevoCharacterControl baseContext, AnimationEvent ev);
