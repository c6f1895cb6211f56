/*
 * Drives the shared framework through the host. It checks that queued popups open one after
 * another and that each callback receives its own popup's result. It checks that the back key
 * closes the top popup before the scene handles it, and that saved progress and coins are still
 * there after a restart.
 */
using System.Collections.Generic;
using PriveLio;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
	[Fact]
	public void AQueuedPopupOpensWhenTheFirstClosesAndEachCallbackGetsItsResult()
	{
		Start();
		var results = new List<string>();
		Scene.QueuePopup("QuitPopup", "Sure?", r => results.Add("quit:" + r));
		Scene.QueuePopup("SettingPopup", null, r => results.Add("setting:" + (r ?? "null")));
		Assert.Equal("QuitPopup", Scene.CurrentPopup().name);

		Run("tap OnClickKeep");
		// Keep answers the quit popup with the bool false, and the callback formats it as "False".
		Assert.Equal(new[] { "quit:False" }, results);
		Assert.Equal("SettingPopup", Scene.CurrentPopup().name);

		Run("tap OnClickClose");
		// The setting popup closes with a null result, which the callback writes as "null".
		Assert.Equal(new[] { "quit:False", "setting:null" }, results);
		Assert.False(Scene.IsPopupOpen());
	}

	[Fact]
	public void TheBackKeyClosesTheTopPopupBeforeItReachesTheScene()
	{
		Start();
		Run("tap OnClickSetting");
		Assert.Equal("SettingPopup", Scene.CurrentPopup().name);
		Run("key Escape");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("MainScene", Host.SceneName());
		Run("key Escape");
		Assert.Equal("QuitPopup", Scene.CurrentPopup().name);   // now the scene's own OnEscape asks to quit
		Assert.Contains("quit the game?", Run("screen"));
	}

	[Fact]
	public void SavedProgressAndCoinsSurviveARestart()
	{
		Start();
		Assert.True(Context.BMPlatform.isFirstRun);
		Run("tap CheatClearLevel");
		Wallet.Gain("coin", 35, null);
		// Quitting before the second Start makes the restart read only what the first run saved.
		Player.Quit();

		Start();
		Assert.False(Context.BMPlatform.isFirstRun);
		Assert.Equal(10, Root.packages[0].ClearCount());
		Assert.Equal(35, Wallet.GetItemCount("coin"));
		Assert.Contains("text=\"35\"", Run("screen"));
	}
}
