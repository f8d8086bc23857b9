using System.Collections.Generic;
using MelbeTix.Multiplayer.Events;
using UnityEngine;

namespace MelbeTix.Multiplayer
{
	/// <summary>
	/// Gives the networked objects of a game scene their views from the game room's pool. Objects standing when the scene
	/// starts are scene objects, under ids every player shares; objects instantiated later are prefab instances and get new
	/// views.
	/// </summary>
	public class MuseRemoteObjectManager : MonoBehaviour
	{
		static MuseRemoteObjectManager instance;
		public static MuseRemoteObjectManager Instance { get { return instance; } }

		ObjectViewPool pool = new ObjectViewPool(null, -1);
		readonly HashSet<GameObject> sceneObjects = new HashSet<GameObject>();
		bool initialized;

		public bool IsInitialized { get { return initialized; } }

		void Awake() { instance = this; }

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}

		/// <summary>
		/// Null: an offline game, whose views stay local.
		/// </summary>
		public void Init(ObjectViewPool pool)
		{
			instance = this;
			if (pool != null) this.pool = pool;
		}

		void Start()
		{
			foreach (Transform t in FindObjectsOfType(typeof(Transform)))
				sceneObjects.Add(t.gameObject);
			initialized = true;
		}

		public bool IsRemotePrefab(MonoBehaviour obj) { return !sceneObjects.Contains(obj.gameObject); }
		public ObjectView CreateView(int type) { return pool.Create(type); }
		public ObjectView AddView(int id, int type) { return pool.Add(id, type); }
	}
}
