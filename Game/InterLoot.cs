/*
 * Loot pickup that reacts to the first player contact. It sends its loot id to the nest server,
 * then floats upward while shrinking to nothing and destroys itself. The loot id is read from the
 * object's name. The animation plays even when not logged in, because the object is marked
 * collected before the login check.
 */
using UnityEngine;

public class InterLoot : InterObject
{
	private float timer = 0.0f;
	private bool isCollected = false;
	private float disappearTime = 3.0f;
	private Vector3 dScale = Vector3.zero;
	private float upSpeed = 0.6f;

	void Start()
	{
		// This is the shrink rate per second that brings the scale to zero after disappearTime. A
		// scale of 1.5 shrinks by 0.5 per second over 3 seconds.
		dScale = new Vector3(gameObject.transform.localScale.x / disappearTime, gameObject.transform.localScale.y / disappearTime, gameObject.transform.localScale.z / disappearTime);
	}

	void Update()
	{
		if(isCollected && timer < disappearTime)
		{
			timer += Time.deltaTime;
			// At 0.6 units per second the loot rises about 1.8 units over the 3 seconds.
			transform.position += new Vector3(0.0f, Time.deltaTime * upSpeed, 0.0f); ;
			transform.localScale -= dScale * Time.deltaTime;
		}
		if(timer >= disappearTime)
		{
			timer = 0.0f;
			Destroy(gameObject);
		}
	}

	protected override void Enter(InterObject inter)	
	{
		InterPlayer player = inter as InterPlayer;
		if(player != null && isCollected == false)
		{
			isCollected = true;

			if (SmartFox.isLogin) {
				if (MuseSingleton<NestSystem>.Instance.IsInitialized)
				{
					var dic = NestMenu.Instance.ItemNameParser( gameObject.name );
					var lootId = dic[ "_LootId:" ];
					
					MuseLog.Log("[Info] Try to send the loot id: " + lootId + " to server");
					MuseSingleton<NestSystem>.Instance.LootItem(lootId);
					MuseSingleton<NestSystem>.Instance.AllLoots.Remove(lootId);
				}
				else
				{
					MuseLog.LogError("[Error] The NestSystem is not initialized!");
				}
			}
			else {
				MuseLog.Log("[Info] Not login yet");
			}
		}
	}

	protected override void Exit(InterObject inter)
	{

	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Gizmos.color = new Color(0, 1, 0, 0.3f);
		Gizmos.DrawSphere(transform.position, 0.3f);
	}
}
