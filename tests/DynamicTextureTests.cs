/*
 * Runs DynamicTexture.Awake against a renderer under a chosen screen width and platform. The tests
 * check which texture under DynamicTextures is loaded and whether it lands on the shared material
 * or on the renderer's own copy. They also check that the component enables the renderer and
 * removes itself.
 */
using UnityEngine;
using Xunit;

public class DynamicTextureTests
{
	private Material stone = new Material { name = "Stone" };

	private Renderer Swap(int width, RuntimePlatform platform, bool shared)
	{
		Screen.width = width;
		Application.platform = platform;
		GameObject wall = new GameObject("Wall");
		Renderer rend = wall.AddComponent<Renderer>();
		rend.sharedMaterial = stone;
		DynamicTexture dynamicTexture = wall.AddComponent<DynamicTexture>();
		dynamicTexture.textureName = "Stone";
		dynamicTexture.shared = shared;
		dynamicTexture.Awake();
		return rend;
	}

	[Fact]
	public void AwakeLoadsTheHighResolutionTextureEnablesAndRemovesItself()
	{
		Renderer rend = Swap(1024, RuntimePlatform.LinuxPlayer, true);
		Assert.Equal("DynamicTextures/Stone", stone.mainTexture.name);
		Assert.True(rend.enabled);
		Assert.Null(rend.gameObject.GetComponent("DynamicTexture"));
	}

	[Fact]
	public void SmallScreensTakeTheLowResolutionTextureExceptOnAndroid()
	{
		Swap(480, RuntimePlatform.LinuxPlayer, true);
		Assert.Equal("DynamicTextures/StoneLo", stone.mainTexture.name);
		// Android keeps the full-resolution texture even at width 480.
		Swap(480, RuntimePlatform.Android, true);
		Assert.Equal("DynamicTextures/Stone", stone.mainTexture.name);
	}

	[Fact]
	public void NotSharedChangesOnlyThisRenderersCopy()
	{
		Assert.Equal("DynamicTextures/Stone", Swap(1024, RuntimePlatform.LinuxPlayer, false).material.mainTexture.name);
		Assert.Equal("DynamicTextures/StoneLo", Swap(480, RuntimePlatform.LinuxPlayer, false).material.mainTexture.name);
		// The material getter copied stone, so stone itself never got a texture.
		Assert.Null(stone.mainTexture);
	}
}
