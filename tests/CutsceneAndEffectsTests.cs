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

	[Fact]
	public void PitcherPlantClipPicksTheShapeItsMeshBlendsToward()
	{
		Engine.Reset();
		Mesh closed = new Mesh();
		closed.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
		closed.triangles = new[] { 0, 1, 2 };
		closed.RecalculateNormals();
		Mesh open = new Mesh();
		open.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 3, 0), new Vector3(0, 0, 3) };
		open.triangles = new[] { 0, 1, 2 };
		open.RecalculateNormals();
		GameObject pitcher = new GameObject("pitcher");
		pitcher.SetActive(false);
		BlendTargetAnimator blender = pitcher.AddComponent<BlendTargetAnimator>();
		typeof(BlendTargetAnimator).GetField("shapes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(blender, new[] { new BlendTarget(closed), new BlendTarget(open) });
		WRAP_PitcherPlant plant = pitcher.AddComponent<WRAP_PitcherPlant>();
		AnimationClip snap = new AnimationClip("PitcherSnap", 1f);
		snap.AddEvent(new AnimationEvent { time = 0.25f, functionName = "SetBlendTarget", floatParameter = 1 });
		pitcher.AddComponent<Animation>().clip = snap;
		pitcher.SetActive(true);

		plant.alpha = 0.5f; // the clip's alpha curve
		Engine.Step(0.1f);
		Assert.Equal(new Vector3(0, 1, 0), pitcher.GetComponent<MeshFilter>().sharedMesh.vertices[1]);
		Engine.Step(0.2f);
		Assert.Equal(new Vector3(0, 2, 0), pitcher.GetComponent<MeshFilter>().sharedMesh.vertices[1]);
	}
}
