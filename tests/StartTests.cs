/*
 * Starts the game, then checks it loaded exactly "loading" then "play", shows MainScene, plays
 * main_bgm and logged no errors.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LoadingLoadsPlayAndTheDirectorBootsToTheMainMenu()
	{
		Start();
		Assert.Equal(new[] { "loading", "play" }, Player.SceneHistory);
		Assert.Equal("MainScene", Host.SceneName());
		Assert.Equal("main_bgm", AudioDevice.Music);
		Assert.Empty(Player.Errors);
	}
}
