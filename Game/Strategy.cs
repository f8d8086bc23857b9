/*
 * Root of the strategy types: untyped Enter and Exit cast the controller to ContextT and forward
 * it to overridable typed hooks.
 */
using UnityEngine;

public abstract class Strategy<ContextT> : IStrategy<ContextT> where ContextT : NuevoCharacterControl{
	protected Strategy(){}
	
	public void Enter(NuevoCharacterControl context){
		this.Enter(context as ContextT);
	}
	
	public virtual void Enter (ContextT context) {}

	public void Exit(NuevoCharacterControl context){
		this.Exit(context as ContextT);
	}

	public virtual void Exit (ContextT context) {}
}
