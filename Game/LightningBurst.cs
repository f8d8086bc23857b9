using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jagged arcs from this object to its targets while enabled: arc i strikes target i (cycling
/// through the targets), or the default target while there is none. The arcs jump to a new shape
/// every minArcTime..maxArcTime seconds; disabling removes them and forgets the targets.
/// </summary>
public class LightningBurst : MonoBehaviour
{
	public Transform defaultTarget;
	public MultiTrailRenderer trailRenderer;
	public int arcs = 1;
	public int pointsPerArc = 8;
	public float width = 0.25f;
	public float chaos = 0.5f;
	public float minArcTime = 0.05f;
	public float maxArcTime = 0.1f;

	private readonly List<Transform> targets = new List<Transform>();
	private readonly List<TrailBuilder> arcTrails = new List<TrailBuilder>();

	public IList<TrailBuilder> Arcs
	{
		get { return arcTrails; }
	}

	public void AddTarget(Component target)
	{
		if (target != null && !targets.Contains(target.transform))
		{
			targets.Add(target.transform);
		}
	}

	protected void OnEnable()
	{
		for (int i = 0; i < arcs; i++)
		{
			GameObject arcObject = new GameObject(name + "(arc)");
			arcObject.transform.parent = transform;
			TrailBuilder arc = arcObject.AddComponent(typeof(TrailBuilder)) as TrailBuilder;
			arc.selfSampling = false;
			arc.minWidth = width;
			arc.maxWidth = width;
			arc.SetRenderer(trailRenderer);
			for (int j = 0; j < pointsPerArc; j++)
			{
				arc.samples.Add(new TrailSample(transform, float.PositiveInfinity));
			}
			arcTrails.Add(arc);
		}
		StartCoroutine(Strike());
	}

	protected void OnDisable()
	{
		foreach (TrailBuilder arc in arcTrails)
		{
			if (arc != null)
			{
				Destroy(arc.gameObject);
			}
		}
		arcTrails.Clear();
		targets.Clear();
	}

	private Transform TargetFor(int arc)
	{
		return targets.Count > 0 ? targets[arc % targets.Count] : defaultTarget;
	}

	/// <summary>
	/// Lays each arc's points along the line to its target, each pushed off the line at random, most
	/// in the middle.
	/// </summary>
	private IEnumerator Strike()
	{
		while (enabled)
		{
			for (int i = 0; i < arcTrails.Count; i++)
			{
				Transform target = TargetFor(i);
				TrailBuilder arc = arcTrails[i];
				Vector3 end = target != null ? target.position : transform.position;
				for (int j = 0; j < arc.samples.Count; j++)
				{
					float along = arc.samples.Count > 1 ? (float)j / (arc.samples.Count - 1) : 0f;
					TrailSample s = arc.samples[j];
					s.position = MathLib.Lerp(transform.position, end, along) + Random.insideUnitSphere * chaos * Mathf.PingPong(along * 2f, 1f);
					arc.samples[j] = s;
				}
				arc.meshOutOfDate = true;
			}
			yield return new WaitForSeconds(Random.Range(minArcTime, maxArcTime));
		}
	}
}
