using UnityEngine;
using Xunit;

public class FoundationTests
{
	[Fact]
	public void StartShowsMainMenuWithSceneControl()
	{
		TestGame.boot();
		Assert.NotNull(GameObject.Find("_SCENE_CONTROL"));
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.Contains("New Adventure", TestGame.screen());
	}
}
