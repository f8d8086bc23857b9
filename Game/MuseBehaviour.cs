/*
 * Lazily caches component lookups so repeated access skips GetComponent, routes every transform
 * property through the cached transform, and turns Awake into the CollectDependencies hook. Each
 * cache field stays null until its property is first read, and a destroyed component is fetched
 * again on the next read.
 */
using UnityEngine;

/// <summary>
/// The game's script base: component shortcuts fetched once and kept, transform proxies, and an
/// Awake that gathers the dependencies through CollectDependencies.
/// </summary>
public class MuseBehaviour : MonoBehaviour
{
	/// <summary>
	/// Filled on first read by the matching property below, not in Awake.
	/// </summary>
	private Transform _transform;
	private GameObject _gameObject;
	private Collider _collider;
	private Renderer _renderer;
	private Animation _animation;
	private AudioSource _audio;
	private Light _light;
	private Camera _camera;
	private CharacterController _characterController;
	private BoxCollider _boxCollider;
	private MeshFilter _meshFilter;

	/// <summary>
	/// A subclass that overrides Awake must call base.Awake, or CollectDependencies never runs.
	/// </summary>
	protected virtual void Awake()
	{
		CollectDependencies();
	}

	/// <summary>
	/// Subclasses fill their missing references here, after calling the base.
	/// </summary>
	protected virtual void CollectDependencies()
	{
	}

	protected virtual void OnDrawGizmos()
	{
	}

	public T MuseGetComponent<T>() where T : Component
	{
		// Not cached: each call does a fresh lookup.
		return GetComponent<T>();
	}

	// A cached component is looked up again while it is missing or destroyed.
	private T Cached<T>(ref T field) where T : Component
	{
		// The cast to Object makes == use the engine's overloaded comparison, which also treats a
		// destroyed component as null; on the bare generic T it would be a plain reference check.
		if ((Object) field == null) field = GetComponent<T>();
		return field;
	}

	public Transform cachedTransform { get { return Cached(ref _transform); } }
	/// <summary>
	/// Taken from the component itself, since a GameObject is not fetched with GetComponent.
	/// </summary>
	public GameObject cachedGameObject { get { if (_gameObject == null) _gameObject = gameObject; return _gameObject; } }
	public Collider cachedCollider { get { return Cached(ref _collider); } }
	public Renderer cachedRenderer { get { return Cached(ref _renderer); } }
	public Animation cachedAnimation { get { return Cached(ref _animation); } }
	public AudioSource cachedAudio { get { return Cached(ref _audio); } }
	public Light cachedLight { get { return Cached(ref _light); } }
	public Camera cachedCamera { get { return Cached(ref _camera); } }
	public CharacterController characterController { get { return Cached(ref _characterController); } }
	public BoxCollider boxCollider { get { return Cached(ref _boxCollider); } }
	public MeshFilter meshFilter { get { return Cached(ref _meshFilter); } }

	/// <summary>
	/// Every proxy below reads or writes through cachedTransform, so the Transform lookup happens
	/// once per instance.
	/// </summary>
	public Vector3 position
	{
		get { return cachedTransform.position; }
		set { cachedTransform.position = value; }
	}

	public Vector3 localPosition
	{
		get { return cachedTransform.localPosition; }
		set { cachedTransform.localPosition = value; }
	}

	public Quaternion rotation
	{
		get { return cachedTransform.rotation; }
		set { cachedTransform.rotation = value; }
	}

	public Vector3 eulerAngles
	{
		get { return cachedTransform.eulerAngles; }
		set { cachedTransform.eulerAngles = value; }
	}

	public Vector3 localEulerAngles
	{
		get { return cachedTransform.localEulerAngles; }
		set { cachedTransform.localEulerAngles = value; }
	}

	public Vector3 localScale
	{
		get { return cachedTransform.localScale; }
		set { cachedTransform.localScale = value; }
	}

	/// <summary>
	/// Get only, because Transform.lossyScale has no setter.
	/// </summary>
	public Vector3 lossyScale
	{
		get { return cachedTransform.lossyScale; }
	}

	public Transform parent
	{
		get { return cachedTransform.parent; }
		// Assigning Transform.parent reparents and keeps the world position.
		set { cachedTransform.parent = value; }
	}
}
