using UnityEngine;

/// <summary>
/// A player's logic strategy: the movement states it stands for and whether it can be entered now.
/// </summary>
public interface IPlayerLogicStrategy : ILogicStrategy
{
	MState stateFlags { get; }
	bool IsState(MState state);
	bool CanTransition(NuevoCharacterControl context);
	void TransitionIfAble(NuevoCharacterControl context);
	void TransitionIfAble(NuevoCharacterControl context, bool interrupt);
	void RigidBodyDidCollide(NuevoCharacterControl context, Collision col);
	void Turn(NuevoCharacterControl context, float speed, float target);
}
