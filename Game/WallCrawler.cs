/*
 * Gives its NPC a relative forward goal that allows only Idle movement.
 */
using UnityEngine;

public class WallCrawler : MonoBehaviour 
{
	private NpcController controller;
	
	public void Awake()
	{
		controller = transform.GetComponent(typeof(NpcController)) as NpcController;
		controller.CurrentGoal = new NpcGoal( Vector3.forward, MovementMode.Idle, true );
	}
}
