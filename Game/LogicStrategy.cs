/*
 * Base for per-character logic states. The untyped update, post-update and collision entry points
 * cast the controller to ContextT and forward it to empty virtual hooks. Subclasses register
 * animation-signal handlers by name with AddAnimationSignal. Callers can then ask whether a signal
 * is handled, fetch its combined handler, and read the ordered set of registered names.
 */
using UnityEngine;

public abstract class LogicStrategy<ContextT> : Strategy<ContextT>, ILogicStrategy<ContextT> where ContextT : NuevoCharacterControl{
	protected System.Collections.Generic.Dictionary<string, CharacterAnimationSignalHandler> _callbacks;
	protected MuseOrderedSet<string> _callbackNames;
	
	public LogicStrategy(){
		this._callbacks = new System.Collections.Generic.Dictionary<string, CharacterAnimationSignalHandler>();
		this._callbackNames = new MuseOrderedSet<string>();
	}
	
	public void Update(NuevoCharacterControl context){
		// The 'as' cast yields null for a controller that is not a ContextT, and the override
		// receives that null.
		this.Update(context as ContextT);
	}

	public void FixedUpdate(NuevoCharacterControl context){
		this.FixedUpdate(context as ContextT);
	}

	public void LateUpdate(NuevoCharacterControl context){
		this.LateUpdate(context as ContextT);
	}

	public void LateFixedUpdate(NuevoCharacterControl context){
		this.LateFixedUpdate(context as ContextT);
	}

	public void PostUpdate(NuevoCharacterControl context){
		this.PostUpdate(context as ContextT);
	}

	public void PostFixedUpdate(NuevoCharacterControl context){
		this.PostFixedUpdate(context as ContextT);
	}

	public void PostLateUpdate(NuevoCharacterControl context){
		this.PostLateUpdate(context as ContextT);
	}

	public void PostLateFixedUpdate(NuevoCharacterControl context){
		this.PostLateFixedUpdate(context as ContextT);
	}
	
	public virtual void Update(ContextT context) {}
	public virtual void FixedUpdate(ContextT context) {}
	public virtual void LateUpdate(ContextT context) {}
	public virtual void LateFixedUpdate(ContextT context) {}
	public virtual void PostUpdate(ContextT context) {}
	public virtual void PostFixedUpdate(ContextT context) {}
	public virtual void PostLateUpdate(ContextT context) {}
	public virtual void PostLateFixedUpdate(ContextT context) {}
	
	public void OnControllerColliderHit(NuevoCharacterControl context, ControllerColliderHit hit){
		this.OnControllerColliderHit(context as ContextT, hit);
	}
	
	public virtual void OnControllerColliderHit (ContextT context, ControllerColliderHit hit) {}
	
	public CharacterAnimationSignalHandler HandlerForSignal (string signalName) {
		CharacterAnimationSignalHandler handler;
		// Returns null when no handler is registered for the name.
		this._callbacks.TryGetValue(signalName, out handler);
		return handler;
	}
	
	public bool HandlesAnimationSignal (string signalName) {
		return this._callbacks.ContainsKey(signalName);
	}
	
	public MuseOrderedSet<string> callbackNames {
		get { return this._callbackNames; }
	}
	
	public virtual string Name {
		// Defaults to the runtime type's full name, including namespace and generic arguments.
		get { return this.GetType().ToString(); }
	}
	
	protected void AddAnimationSignal(string signalName, CharacterAnimationSignalHandler handler) {
		CharacterAnimationSignalHandler h = null;
		// On first registration h stays null, and += on null yields the handler alone.
		this._callbacks.TryGetValue(signalName, out h);
		h += handler;
		// Later handlers under the same name join one multicast delegate, so registering one twice
		// runs it twice.
		this._callbacks[signalName] = h;
		this._callbackNames.Add(signalName);
	}
	
}
