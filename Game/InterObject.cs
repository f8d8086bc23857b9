/*
 * The base for trigger-driven interactions. Each object keeps a list of objects currently
 * overlapping it and calls Enter and Exit as Unity reports trigger entries and exits. A static
 * cache maps colliders to their InterObject component. It also keeps null results, so colliders
 * without one are looked up only once until FlushInteractiveCache. Disabling an object ends all
 * its interactions, so disabled objects neither gain nor lose partners through triggers.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InterObject : MuseBehaviour
{
	protected int realLayer;
	
	/// <summary>
	/// This cache is shared by every InterObject and persists until FlushInteractiveCache is
	/// called.
	/// </summary>
	protected static Dictionary<Collider, InterObject> interactives = new Dictionary<Collider, InterObject>();
	protected List<InterObject> interactingWith = new List<InterObject>();

	public virtual bool Act( InterObject inter ){ return false; }
	
    public virtual CState GetPlayerState()
    {
        return CState.Null;
    }

	public bool IsInteractingWith(Collider other)
	{
		return IsInteractingWith(GetInteractive(other));
	}
	
	public bool IsInteractingWith(InterObject interactive)
	{
		return IsValid(interactive) && interactingWith.Contains(interactive);
	}
	
	public bool IsInteractingWith<T>() where T : InterObject
	{
		int count = interactingWith.Count;
		for ( int i=0; i<count; i++ )
		{
			if(interactingWith[i] is T)
			{
				return true;
			}
		}
		return false;
	}
	
	public T GetInteractingWith<T>() where T : InterObject
	{
		int count = interactingWith.Count;
		for ( int i=0; i<count; i++ )
		{
			T casted = interactingWith[i] as T;
			if(casted != null)
			{
				return casted;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Each partner removes this object from its own list and gets an Exit call before this list is
	/// cleared. Partners that never recorded this object still get the Exit call.
	/// </summary>
	public void ClearAllInteractions()
	{
		int count = interactingWith.Count;
		for ( int i=0; i<count; i++ )
		{
			var interactive = interactingWith[i];
			interactive.interactingWith.Remove(this);
			interactive.Exit(this);
		}
		interactingWith.Clear();
	}
	
	public void Mask(InterObject inter)
	{
		Physics.IgnoreCollision(cachedCollider, inter.cachedCollider, true);
	}
	
	public void Unmask(InterObject inter)
	{
		Physics.IgnoreCollision(cachedCollider, inter.cachedCollider, false);
	}
	
	protected bool IsValid(InterObject inter)
	{
		return inter != null;
	}
	
	protected virtual void Enter( InterObject inter ){ }
	
	protected virtual void Exit( InterObject inter ){ }
	
	protected virtual void OnDisable()
	{
		ClearAllInteractions();
	}
	
	protected void OnTriggerEnter(Collider other)
	{
		InterObject interactive = GetInteractive(other);

        // The object is added before Enter runs, so overrides that read interactingWith already
        // see it. Disabled objects on either side are ignored, and duplicate entries are ignored.
        if (enabled && IsValid(interactive) && !IsInteractingWith(interactive) && interactive.enabled)
		{
			interactingWith.Add(interactive);
			Enter(interactive);
		}
	}

	protected void OnTriggerExit(Collider other)
	{
		InterObject interactive = GetInteractive(other);
		if(enabled && IsInteractingWith(interactive))
		{
			// The object is removed before Exit runs, for the same reason.
			interactingWith.Remove(interactive);
			Exit(interactive);
		}
	}
	
	public static void FlushInteractiveCache()
	{
		interactives.Clear();
	}
	
	protected static InterObject GetInteractive(Collider other)
	{
		InterObject interactive = null;
		if(other != null)
		{
			if(!interactives.ContainsKey(other))
			{
				// A collider without an InterObject is cached as null.
				interactives[other] = other.GetComponent<InterObject>();
			}
			interactive = interactives[other];
		}
		return interactive;
	}
}
