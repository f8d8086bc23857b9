/*
 * A collectible trigger: when a player enters, it turns off its child particle emitter if it has
 * one and sends CollectibleCollected to this object's components, with no receiver required. A
 * coroutine moves a given object toward a target point and then hides it. In the editor it draws a
 * translucent green sphere at its position.
 */
using UnityEngine;
using System.Collections;

public class InterCollectible : InterObject
{
	[SerializeField]
	protected CollectibleType collectibleType;
	public CollectibleType CollectibleType { get { return collectibleType; } }


	protected override void Enter(InterObject inter)
	{
		InterPlayer player = inter as InterPlayer;
		if (player != null)
		{
			ParticleEmitter pe = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
			if (pe)
			{
				new WaitForSeconds(2.0f);
				pe.emit = false;
			}
			else
				new WaitForSeconds(1.5f);

			SendMessage("CollectibleCollected", SendMessageOptions.DontRequireReceiver);
		}
	}

	protected override void Exit(InterObject inter)
	{

	}

	private IEnumerator CollectibleParticleMoving(GameObject in_gameObj, Vector3 initialPos, Vector3 finalPos)
	{
		Vector3 direction = (finalPos - initialPos).normalized;
		float speed = 3.0f;
		while(true)
		{
			in_gameObj.transform.position += (direction * Time.deltaTime * speed) ;
			yield return 0;

			// A squared distance of 0.5 stops the object within about 0.71 units of finalPos. It
			// stays visible two more seconds, then it is hidden and moved up 10 units.
			if((in_gameObj.transform.position - finalPos).sqrMagnitude <= 0.5f)
			{
				float keepTimer = 2.0f;
				while(keepTimer > 0.0f)
				{
					yield return 0;
					keepTimer -= Time.deltaTime;
				}
				in_gameObj.renderer.enabled = false;
				in_gameObj.transform.position += new Vector3(0, 10, 0);
				yield break;
			}
		}
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Gizmos.color = new Color(0, 1, 0, 0.3f);
		Gizmos.DrawSphere(transform.position, 0.3f);
	}
}
