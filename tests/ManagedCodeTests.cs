using UnityEngine;
using Xunit;

/// Scripts built on ManagedCode do their work through the UpdateManager, which is made when none is in the scene.
public class ManagedCodeTests
{
	[Fact]
	public void ManagedScriptRunsEachFrameWithoutASceneManagerAndStopsWhileDisabled()
	{
		Engine.Reset();
		GameObject water = new GameObject("water");
		MeshRenderer surface = water.AddComponent<MeshRenderer>();
		surface.sharedMaterial = new Material(Shader.Find("Water"));
		WaterScroll scroll = water.AddComponent<WaterScroll>();

		Engine.Step(0.1f);
		Engine.Step(0.1f);
		Assert.Equal(0.2f * 0.1f, surface.material.GetTextureOffset("_RippleTex").x, 5);
		Assert.Equal(0.2f * 0.1f, surface.material.GetTextureOffset("_RippleTex2").y, 5);

		scroll.enabled = false;
		Engine.Step(0.1f);
		Assert.Equal(0.2f * 0.1f, surface.material.GetTextureOffset("_RippleTex").x, 5);
	}
}
