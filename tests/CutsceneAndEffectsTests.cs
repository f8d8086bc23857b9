using UnityEngine;
using Xunit;

/// Cutscenes (D37), the partner locator (D38), audio and visual feedback (D40) in code-built levels.
public class CutsceneAndEffectsTests
{
	[Fact]
	public void LightningArcJumpsBetweenItsEndsThroughTheSharedTrailRendererUntilItsTargetGoes()
	{
		Engine.Reset();
		GameObject batch = new GameObject("lit trails");
		MultiTrailRenderer trails = batch.AddComponent<MultiTrailRenderer>();
		trails.identifier = "lit";
		Transform start = new GameObject("start").transform;
		Transform end = new GameObject("end").transform;
		end.position = new Vector3(0, 0, 10);
		GameObject arcObject = new GameObject("arc");
		arcObject.SetActive(false);
		LightningArc arc = arcObject.AddComponent<LightningArc>();
		arc.start = start;
		arc.end = end;
		arc.spawnArcChance = 0;
		arcObject.SetActive(true);

		Engine.Step(0.02f);
		Vector3[] first = batch.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(arc.arcs * arc.pointsPerArc * 2, first.Length);
		Engine.Step(0.02f);
		Vector3[] second = batch.GetComponent<MeshFilter>().mesh.vertices;
		Assert.NotEqual(first[arc.pointsPerArc], second[arc.pointsPerArc]);
		Assert.Equal(0f, (second[0] + second[1]).magnitude * 0.5f, 3);
		Assert.Equal(10f, ((second[2 * arc.pointsPerArc - 2] + second[2 * arc.pointsPerArc - 1]) * 0.5f).z, 3);

		end.gameObject.SetActive(false);
		Engine.Step(0.02f);
		Engine.Step(0.02f);
		Assert.False(arc);
		Assert.Empty(batch.GetComponent<MeshFilter>().mesh.vertices);
	}
}
