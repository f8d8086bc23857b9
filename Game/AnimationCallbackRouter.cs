/*
 * Routes animation events to delegates keyed by the event's string parameter, so several listeners
 * can share one name. Subscribe combines handlers into one multicast delegate per key, Unsubscribe
 * removes one, and Signal invokes the combined delegate only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationCallbackRouter : MuseBehaviour {
	
	
	private Dictionary<string,AnimationSignalHandler> routes = new Dictionary<string, AnimationSignalHandler>();
	
	public bool RespondsToSignal(string signalName) {
		return routes.ContainsKey(signalName);
	}
	public virtual void Signal(AnimationEvent ev) {
		string animName = ev.stringParameter;
		if(!enabled || !routes.ContainsKey(animName)) {
			return;	
		}
		AnimationSignalHandler handler = routes[animName];
		handler(ev);
	}
	
	public void Subscribe(string signalName, AnimationSignalHandler handler) {
		AnimationSignalHandler oldHandler = null;
		routes.TryGetValue(signalName, out oldHandler);
		// TryGetValue leaves oldHandler null for a new name, and adding a handler to null yields
		// that handler alone.
		oldHandler += handler;
		routes[signalName] = oldHandler;
	}
	public void Unsubscribe(string signalName, AnimationSignalHandler handler){
		if(!routes.ContainsKey(signalName)) {
			return;
		}
		AnimationSignalHandler oldHandler = routes[signalName];
		oldHandler -= handler;
		// Removing the last handler yields null, so the key is dropped and RespondsToSignal turns
		// false.
		if(oldHandler == null) {
			routes.Remove(signalName);
		} else {
			routes[signalName] = oldHandler;	
		}
	}
	
}
