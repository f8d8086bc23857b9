// Stand-in for the game engine's GameObject (UnityEngine): components, activation, tags, layers, finding and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelf = true;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] Transform cachedTransform;

		/// <summary>
		/// Any string is kept here, unlike Unity, which throws when a tag that is not defined is
		/// assigned.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, unlike Unity, which accepts only layers 0 to 31 and logs an error
		/// for others.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, Engine.buildingPrefab) { }

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			cachedTransform = new Transform();
			Attach(cachedTransform);
			if (!prefab) Engine.Register(this);
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = cachedTransform; t != null; t = t.parent)
					if (!t.gameObject.activeSelf) return false;
				return true;
			}
		}

		/// The old activation property: reads whether the object is active in the scene, writes SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			List<GameObject> affected = new List<GameObject>();
			CollectActive(this, affected);
			activeSelf = value;
			if (value) { affected.Clear(); CollectActive(this, affected); }
			foreach (GameObject go in affected) Engine.ActivationChanged(go, value);
		}

		static void CollectActive(GameObject go, List<GameObject> into)
		{
			if (!go.activeInHierarchy) return;
			into.Add(go);
			foreach (Transform child in go.transform.children) CollectActive(child.gameObject, into);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in req.types)
					if (GetComponent(needed) == null) AddComponent(needed);
			Component c = (Component) Activator.CreateInstance(type, true);
			Attach(c);
			if (!isPrefab && activeInHierarchy) Engine.Wake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

		public Component[] GetComponents(Type type) { return Found(type, Gather(type, false, true)); }
		public T[] GetComponents<T>() where T : Component { return (T[]) GetComponents(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			foreach (Component c in Gather(type, true, false)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Found(type, Gather(type, true, includeInactive)); }
		public T[] GetComponentsInChildren<T>() where T : Component { return (T[]) GetComponentsInChildren(typeof(T), false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[]) GetComponentsInChildren(typeof(T), includeInactive); }

		List<Component> Gather(Type type, bool children, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Walk(this, type, children, includeInactive, found);
			return found;
		}

		static void Walk(GameObject go, Type type, bool children, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			if (children)
				foreach (Transform child in go.transform.children) Walk(child.gameObject, type, true, includeInactive, found);
		}

		static Component[] Found(Type type, List<Component> found)
		{
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Component[]) result;
		}

		// Shortcut properties of the old API.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in Engine.SceneObjects())
					if (go.transform.parent == null && go.name == path[0] && go.activeInHierarchy)
					{
						Transform t = path.Length > 1 ? go.transform.Find(path[1]) : go.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, and null from
			// FindGameObjectWithTag, unlike Unity, which throws.
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			if (!go.activeInHierarchy) return false;
			bool received = go.Deliver(methodName, parameter);
			foreach (Transform child in go.transform.children.ToArray()) received |= Broadcast(child.gameObject, methodName, parameter);
			return received;
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent) received |= t.gameObject.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// Calls the method of that name, public or not, on every script of this object; true if one had it. Inactive objects
		/// get no messages.
		internal bool Deliver(string methodName, object value)
		{
			bool received = false;
			if (!activeInHierarchy) return false;
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour mb)) continue;
				MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				Engine.Invoke(mb, m, value);
			}
			return received;
		}
	}
}
