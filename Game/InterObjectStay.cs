/*
 * Adds a Stay callback, raised on each trigger-stay report for objects already recorded as
 * interacting.
 */
using UnityEngine;

public abstract class InterObjectStay : InterObject
{
	protected virtual void Stay( InterObject inter ){ }
	

	private void OnTriggerStay(Collider other)
	{
		InterObject interactive = GetInteractive(other);
		if(enabled && IsInteractingWith(interactive))
		{
			Stay(interactive);
		}
	}
}
