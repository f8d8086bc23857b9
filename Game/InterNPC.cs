/*
 * Holds an NPC controller and an effect; entering and leaving objects, including attacks, trigger
 * no action.
 */
using UnityEngine;

public class InterNPC : InterObject
{
	[SerializeField]
	protected NpcController controller;
	
	[SerializeField]
	protected InterEffect effector;
	
    protected override void Enter( InterObject inter )
	{
        InterAttack attack = inter as InterAttack;
		if(attack != null)
		{
		}
	}

	protected override void Exit( InterObject inter )
	{	
	}
}
