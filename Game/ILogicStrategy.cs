using UnityEngine;

/// <summary>
/// The logic a character runs in each update pass, plus the animation signals it handles.
/// </summary>
public interface ILogicStrategy : IStrategy
{
	void Update(NuevoCharacterControl context);
	void FixedUpdate(NuevoCharacterControl context);
	void LateUpdate(NuevoCharacterControl context);
	void LateFixedUpdate(NuevoCharacterControl context);
	void PostUpdate(NuevoCharacterControl context);
	void PostFixedUpdate(NuevoCharacterControl context);
	void PostLateUpdate(NuevoCharacterControl context);
	void PostLateFixedUpdate(NuevoCharacterControl context);
	void OnControllerColliderHit(NuevoCharacterControl context, ControllerColliderHit hit);
	bool HandlesAnimationSignal(string signalName);
	CharacterAnimationSignalHandler HandlerForSignal(string signalName);
	MuseOrderedSet<string> callbackNames { get; }
}
