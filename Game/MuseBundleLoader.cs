using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset bundles by name. There are no bundle files: a bundle is loaded at once, and an asset asked for by name is a
/// blank prefab of that name, made on first request and the same one afterwards.
/// </summary>
public static class MuseBundleLoader
{
	private static Dictionary<string, IMuseBundle> bundles = new Dictionary<string, IMuseBundle>();

	public static IMuseBundle GetBundle(string name)
	{
		IMuseBundle bundle;
		if (!bundles.TryGetValue(name, out bundle))
		{
			bundle = new Bundle();
			bundles.Add(name, bundle);
		}
		return bundle;
	}

	private class Bundle : IMuseBundle
	{
		private Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public bool Loaded { get { return true; } }
		public bool Loading { get { return false; } }

		public Object GetObject(string name)
		{
			Object asset;
			if (!assets.TryGetValue(name, out asset))
			{
				asset = Engine.BuildPrefab(() => new GameObject(name));
				assets.Add(name, asset);
			}
			return asset;
		}
	}
}
