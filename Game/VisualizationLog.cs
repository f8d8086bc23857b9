using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play-test log: samples (deaths, flagged spots) recorded by category for the current session.
/// Recording does nothing when no log is in the scene.
/// </summary>
public class VisualizationLog : MonoBehaviour
{
	public static VisualizationLog Instance { get; private set; }

	public string Session { get; private set; }
	private readonly Dictionary<string, List<VisualizerSample3D>> samples = new Dictionary<string, List<VisualizerSample3D>>();

	public static void Record(string category, VisualizerSample3D sample)
	{
		if (Instance == null)
		{
			return;
		}
		List<VisualizerSample3D> list;
		if (!Instance.samples.TryGetValue(category, out list))
		{
			Instance.samples[category] = list = new List<VisualizerSample3D>();
		}
		list.Add(sample);
	}

	public void BeginSession(string name)
	{
		Session = name;
		samples.Clear();
	}

	protected void Awake()
	{
		Instance = this;
	}
}
