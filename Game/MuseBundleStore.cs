using UnityEngine;

/// <summary>
/// Loads assets out of the bundles and hands them to a callback; the bundles are always loaded, so the callback runs at once.
/// </summary>
public class MuseBundleStore
{
	public static readonly MuseBundleStore Instance = new MuseBundleStore();

	public void LoadObject(string bundle, string name, LoadCallback callback)
	{
		callback(MuseBundleLoader.GetBundle(bundle).GetObject(name));
	}

	/// <summary>
	/// priority orders queued loads; with nothing to download there is no queue.
	/// </summary>
	public void LoadObjectEx(string bundle, string name, LoadCallbackEx callback, string id, Vector3 pos, int priority)
	{
		callback(MuseBundleLoader.GetBundle(bundle).GetObject(name), id, pos);
	}
}
