using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MelbeTix.Multiplayer;
using MelbeTix.Multiplayer.Events;

/// <summary>
///	Allows game objects to be declared, and synchronized across networked game clients.
/// </summary>
public class MuseRemoteObject : MonoBehaviour {
	#region Editable Attributes
	
	/// <summary>
	///	Type identifier.  Allows clients to identify objects.
	/// </summary>
	[HideInInspector]
	public int				remoteType;
	
	protected int			requestedViewId;
	
	public bool				lockOnCreate;

	#endregion

	private MuseRemoteObjectManager manager;
	private ObjectView		view;

	public VoidFunction		onRemoteUpdate;
	public VoidFunction		onRemoteStart;
	public MuseEventFunction onCustomEvent;
	
	private bool			destroyed;
	
	public int RemoteType {
		get {
			return remoteType;
		}
	}
	
	void Awake() {
		if (!MuseMultiplayerGame.IsNetworkGame) {
			enabled = false;
		}		
	}
	
	IEnumerator Start() {
		if (manager == null) {
			MuseRemoteObjectManager mgr = MuseRemoteObjectManager.Instance;
			while (mgr != null && !mgr.IsInitialized) {
				yield return 0;
			}
			if (mgr != null) {
				Init(mgr);
			} else {
				Debug.LogWarning("MuseRemoteObject requires a MuseRemoteObjectManager in the scene to function (disabling).");
				enabled = false;
			}
		}
	}
	
	public ObjectView MyView {
		get {
			return view;
		}
		set {
			view = value;
			requestedViewId = view.Id;
		}
	}
	
	public bool IsDestroyed {
		get {
			return destroyed;
		}
	}
	
	public bool IsLocal {
		get {
			return (view == null || view.HaveControl);
		}
	}
	
	public bool IsUncontrolled {
		get {
			return (view != null && view.IsUncontrolled);
		}
	}
	
	public bool IsLocked {
		get {
			return (view != null && view.IsLocked);
		}
	}
	
	public int RequestedViewId {
		get {
			return requestedViewId;
		}
		set {
			if (view == null) {
				requestedViewId = value;
			}
		}
	}
	
	public void TakeControl() {
		if (enabled && view != null) {
			if (view.IsUncontrolled || !view.IsLocked) {
				view.Controller = MuseEventClient.LocalUserId;
			}
		}
	}
	
	public void LockControl() {
		if (enabled && view != null) {
			if (view.HaveControl || view.IsUncontrolled) {
				view.Controller = MuseEventClient.LocalUserId;
				view.Lock ();
			}
		}	
	}
	
	public void ReleaseControl() {
		if (enabled && view != null && view.HaveControl) { 
			if (view.IsLocked) {
				view.ReleaseLock ();
			}
			view.Controller = -1;
		}
	}
	
	public void ReleaseLock() {
		if (enabled && view != null && view.HaveControl && view.IsLocked) {
			view.ReleaseLock ();
		}		
	}
	
	public void Init( MuseRemoteObjectManager mgr ) {
		if (manager == null) {
			if (mgr.IsRemotePrefab(this)) {
				view = mgr.CreateView( remoteType );
				if (lockOnCreate) {
					view.Lock();
				}
			} else {
				view = mgr.AddView( remoteType, remoteType );
			}
			Init(mgr, view);
		}
	}
	
	public void Init( MuseRemoteObjectManager mgr, ObjectView view ) {
		if (manager == null) {
			manager = mgr;
			this.view = view;
			requestedViewId = view.Id;
			
			view.onUpdateView += OnViewUpdated;
			view.onDestroyed += OnViewDestroyed;
			view.onCustomEvent += OnCustomEvent;

			if (onRemoteStart != null) {
				onRemoteStart();
			}
		}
	}
	
	void Reset() {
		remoteType = -(int)(DateTime.Now.Ticks >> 8);
	}
	
	public void SendCustomEvent( MuseEvent evt ) {
		if (MyView != null) {
			evt.Subject = MyView.Id;
			MuseMultiplayerGame.Current.SendEvent (evt);
		}
	}

	void OnCustomEvent( MuseEvent evt ) {
		if (this != null && enabled && onCustomEvent != null) {
			onCustomEvent(evt);
		}
	}
	
	void OnViewUpdated( ObjectView view ) {
		if (this != null && enabled && onRemoteUpdate != null) {
			onRemoteUpdate();
		}
	}
	
	void OnViewDestroyed( ObjectView view ) {
		if (this != null) {
			destroyed = true;
			if (onRemoteUpdate != null) {
				onRemoteUpdate();
			}
#if UNITY_2_6_1
			gameObject.SetActiveRecursively(false);
#else
			gameObject.SetActive(false);
#endif
		}
	}
	
	public void RemoteDestroy() {
		if (enabled && view != null) {
			view.MarkDestroyed();
			destroyed = true;
			#if !UNITY_2_6_1
			gameObject.SetActive(false);
			#else
			gameObject.SetActiveRecursively(false);
			#endif
		}
	}
}
