// Playing a level: pieces dragged from the tray onto the board, hints, reset, the clear and what follows.
using System.Linq;
using PriveLio;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Returns the top popup's name, or null when none is open, so tests can assert "no popup".
	/// </summary>
	static string Popup() { return Scene.IsPopupOpen() ? Scene.CurrentPopup().name : null; }

	/// <summary>A later run (a first Play opens the art tutorial), then the level, opened as LevelItem.OnClickLevel does.</summary>
	void Play(string package, int level, GAME_MODE mode)
	{
		// Two starts give a later run, so no first-run tutorial or first-run Play route gets in
		// the way.
		Start();
		Start();
		// Searches regular and special packages together, and Single throws if the name is missing
		// or repeated.
		Root.currentPackage = Root.packages.Concat(Root.specialPackages).Single(p => p.name == package);
		Root.currentLevel = Root.currentPackage.levels[level];
		Scene.ChangeTo("PlayScene", mode);
		// The wait lets the play scene build its board before the tests read pieces.
		Host.Wait(0.5f);
	}

	[Fact]
	public void AClassicLevelSolvedByDragsClearsSavesTheRecordsAndUnlocksTheNext()
	{
		Start();
		Start();
		Run("tap OnClickPlay", "tap OnClickMode ModeItem[1]", "tap OnClickPackage PackageItem", "tap OnClickLevel LevelItem[1]");
		Assert.Contains("PlayScene  text=\"Level - 1\"", Run("screen"));
		Assert.Equal("Classic_novice", Root.currentPackage.name);
		// Level 2 is locked before the clear and is expected to be unlocked after the restart.
		Assert.True(Root.currentPackage.levels[1].record.locked);
		Solve();
		Assert.Equal("ClearPopup", Popup());
		Assert.True(Find<ClearPopupHandler>().star.activeSelf);   // a first clear
		Start();   // what was saved is there after a restart
		// The restart reloads the data, so the package is read again by index, where
		// Classic_novice is expected at 1.
		Data.Package classic = Root.packages[1];
		Assert.True(classic.levels[0].record.isClear);
		Assert.False(classic.levels[1].record.locked);
		Assert.Equal("Classic_novice", Root.options.record.quickPackageName);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ASpinLevelIsSolvedByDragsOnTheBoardTurned45Degrees()
	{
		Start();
		Scene.ChangeTo("PackageScene", GAME_MODE.SPIN);   // as the mode list's (closed) spin row would
		Run("tap OnClickPackage PackageItem", "tap OnClickLevel LevelItem[1]");
		// 315 degrees is the board's -45 degree turn, and DragOnto uses that angle to rotate its
		// release offset.
		Assert.Equal(315f, Puzzle.transform.eulerAngles.z, 3);
		Solve();
		Assert.Equal("ClearPopup", Popup());
		// After the clear every board cell holds a piece index, and none is left at -1.
		Assert.All(Puzzle.BoardInfos, c => Assert.True(c.index >= 0));
		Assert.Empty(Player.Errors);

		// the next spin level's pieces lie where a fresh start of that level puts them
		Run("tap OnClickNext");
		// Positions after Next are compared with a fresh Play of level index 1, within 0.001 units
		// per piece.
		Vector3[] next = Puzzle.gameObject.GetComponentsInChildren<BoxRootWidgetHandler>().Select(r => r.transform.position).ToArray();
		Play("spin_novice", 1, GAME_MODE.SPIN);
		Vector3[] fresh = Puzzle.gameObject.GetComponentsInChildren<BoxRootWidgetHandler>().Select(r => r.transform.position).ToArray();
		Assert.Equal(fresh.Length, next.Length);
		Assert.All(fresh.Zip(next), p => Assert.True((p.First - p.Second).magnitude < 1e-3f));
	}

	[Fact]
	public void AMirrorLevelIsSolvedByDragsAndEachPlacedPieceGetsAMirroredCopy()
	{
		Start();
		Scene.ChangeTo("PackageScene", GAME_MODE.MIRROR);
		Run("tap OnClickPackage PackageItem", "tap OnClickLevel LevelItem[1]");
		Solve();
		Assert.Equal("ClearPopup", Popup());
		// Mirrored copies keep the component's default name, and their rootIndex values must be
		// exactly 0..n-1, one copy per piece.
		BoxRootWidgetHandler[] copies = Puzzle.gameObject.GetComponentsInChildren<BoxRootWidgetHandler>().Where(r => r.name == "BoxRootWidgetHandler").ToArray();
		Assert.Equal(Enumerable.Range(0, Root.currentLevel.level.Length), copies.Select(c => c.rootIndex).OrderBy(x => x));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FromLevel10AFreeHintAfterAVideoTakesNoCoins()
	{
		Play("Classic_novice", 9, GAME_MODE.CLASSIC);   // level 10: the free hint's first level
		Assert.True(Find<PlaySceneHandler>().freeHintButton.activeSelf);
		Run("tap OnClickFreeHint", "wait 1");
		// Coins stay at 0 because the hint came from the video and not the wallet.
		Assert.Equal(0, Coins);
		Assert.True(Part("boxHintRoot0").gameObject.activeSelf);
		Assert.Equal(1, RewardVideoAds.GetHintRewardAdsViewCount());
	}

	[Fact]
	public void ResetSendsEveryPieceBackToTheTray()
	{
		Play("Classic_novice", 0, GAME_MODE.CLASSIC);
		DragOnto(0);
		DragOnto(1);
		// Pieces 0 and 1 together cover 8 cells in this level.
		Assert.Equal(8, Puzzle.BoardInfos.Count(c => c.index >= 0));
		// OnClickReply is the reset, and the wait lets the pieces fly home.
		Run("tap OnClickReply", "wait 1");
		Assert.All(Puzzle.BoardInfos, c => Assert.Equal(-1, c.index));
		for (int i = 0; i < 4; i++)
			Assert.True((Part("boxRoot" + i).transform.position - Part("boxInitRoot" + i).transform.position).magnitude < 1e-3f);
	}

	[Fact]
	public void NextAfterAClearLoadsTheNextLevel()
	{
		Play("Classic_novice", 0, GAME_MODE.CLASSIC);
		Solve();
		Run("tap OnClickNext");
		Assert.Null(Popup());
		Assert.Same(Root.currentPackage.levels[1], Root.currentLevel);
		Assert.Contains("PlayScene  text=\"Level - 2\"", Run("screen"));
		Solve();
		Assert.Equal("ClearPopup", Popup());
	}

	[Fact]
	public void ThePackagesLastLevelGivesItsRewardOnce()
	{
		// Index 19 is the package's last level, level 20.
		Play("Classic_novice", 19, GAME_MODE.CLASSIC);
		Solve();
		Host.Wait(3);
		Assert.Equal("PackageClearPopup", Popup());
		// The package reward is 50 coins. The second clear below leaves the total at 50, so the
		// reward is paid once.
		Assert.Equal(50, Coins);
		Assert.True(Root.currentPackage.record.isClear);
		Run("tap OnClick_ok", "wait 1");
		Assert.Equal("PackageScene", Host.SceneName());

		Play("Classic_novice", 19, GAME_MODE.CLASSIC);   // played again: shown solved, the first touch puts it back
		Vector3 p = ScreenOf(Part("boxRoot0"));
		Run($"click {p.x} {p.y}", "wait 1");
		Solve();
		Host.Wait(3);
		Assert.Equal("PackageClearPopup", Popup());
		Assert.Equal(50, Coins);
	}

	[Theory]
	[InlineData("OnClickNo", "GiveUsFeedbackPopup", "OnClickSend", "SendFeedback")]
	[InlineData("OnClickYes", "RateUsPopup", "OnClickRate", "RateUs")]
	public void TheRatingPromptComesAtLevel30AndItsAnswerIsKept(string answer, string next, string button, string key)
	{
		// Index 29 is level 30 of novice_art, where the rating prompt is expected after the
		// package popup.
		Play("novice_art", 29, GAME_MODE.ART);
		Solve();
		Host.Wait(3);
		// OK closes the package clear popup, and the rating prompt follows.
		Run("tap OnClick_ok");
		Assert.Equal("HavingFunPopup", Popup());
		Run("tap " + answer);
		Assert.Equal(next, Popup());
		Run("tap " + button, "wait 1");
		Assert.True(PlayerPrefs.HasKey(key));
		// Only the No path sends feedback, counted once in SeltaVex.Share.FeedbackSent.
		Assert.Equal(answer == "OnClickNo" ? 1 : 0, SeltaVex.Share.FeedbackSent);
		Assert.Equal("PackageScene", Host.SceneName());
	}

	[Fact]
	public void ATapOrAReleaseWithNoShadowSendsThePieceBackToTheTray()
	{
		Play("Classic_novice", 0, GAME_MODE.CLASSIC);
		Vector3 home = Part("boxRoot0").transform.position, s = ScreenOf(Part("boxRoot0"));
		Run($"click {s.x} {s.y}", "wait 0.5");
		Assert.True((Part("boxRoot0").transform.position - home).magnitude < 1e-3f);
		Run($"drag {s.x} {s.y} 600 200", "wait 0.5");
		Assert.True((Part("boxRoot0").transform.position - home).magnitude < 1e-3f);
		Assert.All(Puzzle.BoardInfos, c => Assert.Equal(-1, c.index));

		// a press on the piece while it flies home takes nothing, and a later drag from empty space moves no piece
		Host.SettleFrames = 0;
		Run($"click {s.x} {s.y}");
		Host.Frames(3);   // within the 0.2 s flight, once the piece is back under the finger
		Run($"click {s.x} {s.y}");
		// Restores the settle count so the rest of the test runs frames as usual.
		Host.SettleFrames = 10;
		Run("wait 1");
		// Lifts are counted by the se_blockup sound, and a drag that lifts nothing adds none.
		int lifts = AudioDevice.Played.Count(n => n == "se_blockup");
		Run("drag 600 1000 320 600");
		Assert.Equal(lifts, AudioDevice.Played.Count(n => n == "se_blockup"));
	}

	[Fact]
	public void FromLevel11TheFifthLiftOfAPlacedPieceNudgesTheHint()
	{
		Play("Classic_novice", 10, GAME_MODE.CLASSIC);
		DragOnto(0);   // placed; each drag below lifts it (freeing its cells) and puts it back
		for (int i = 0; i < 4; i++) DragOnto(0);
		// The first drag placed the piece, and the four re-lifts after it give no nudge. The fifth
		// re-lift below plays hint_notice.
		Assert.DoesNotContain("hint_notice", AudioDevice.Played);
		DragOnto(0);
		Assert.Contains("hint_notice", AudioDevice.Played);
		Vector3 s = ScreenOf(Part("boxRoot0"));
		Run($"drag {s.x} {s.y} 600 200", "wait 0.5");   // lifted off the board: its cells are free again
		Assert.All(Puzzle.BoardInfos, c => Assert.Equal(-1, c.index));
	}

	[Fact]
	public void AHintIsPaidOnlyWhenOneIsGivenAndWithoutCoinsTheStoreThenTheVideoOfferOpen()
	{
		Play("Classic_novice", 0, GAME_MODE.CLASSIC);
		// With 0 coins a hint opens the store, and closing the store brings the video offer.
		Run("tap OnClickHint");
		Assert.Equal("StorePopup", Popup());
		Run("tap OnClickClose", "wait 1");
		Assert.Equal("NeedCoinsPopup", Popup());
		Run("tap OnClickClose", "wait 1");
		Wallet.Gain("coin", 100, "test");
		for (int i = 0; i < 5; i++) Run("tap OnClickHint");   // four pieces: the fifth finds no hint to give
		// 100 - 4 × 20 = 20: each of the four hints given cost 20, and the refused fifth cost
		// nothing.
		Assert.Equal(20, Coins);
	}

	[Fact]
	public void TheBackKeyAsksBeforeLeavingALevel()
	{
		Play("Classic_novice", 0, GAME_MODE.CLASSIC);
		// Escape in a level opens the quit popup with the level's own text.
		Assert.Contains("QuitPopup  text=\"Wait, don't leave!\\nYou can fit more blocks!\"", Run("key Escape", "screen"));
		Run("tap OnClickKeep");
		Assert.Equal("PlayScene", Host.SceneName());
		Run("key Escape", "tap OnClickQuit", "wait 1");
		Assert.Equal("MainScene", Host.SceneName());
	}

	[Fact]
	public void ALockedCellShowsItsLockOnTheBoardAndTheLevelStillClears()
	{
		Play("Classic_novice", 2, GAME_MODE.CLASSIC);   // level 3 has a locked cell
		HinderWidgetHandler locked = Find<HinderWidgetHandler>();
		Assert.Equal("square_block_lock", locked.sprite.spriteName);
		// hinder holds flat cell indices in row order. For a width of 5, cell 7 gives x = 7 % 5 =
		// 2 and y = 7 / 5 = 1.
		int cell = Root.currentLevel.hinder[0];
		// The lock's world position is brought into the board's local space and then turned into
		// grid coordinates.
		Assert.Equal(new Point(cell % Root.currentLevel.width, cell / Root.currentLevel.width), BlocksCoordinate.coordinate.coordinate.WorldToPuzzle(Puzzle.transform.InverseTransformPoint(locked.transform.position)));
		Solve();
		Assert.Equal("ClearPopup", Popup());
	}

	[Theory]
	[InlineData("Classic_novice", GAME_MODE.CLASSIC, "LevelScene")]
	[InlineData("special_1", GAME_MODE.SPECIAL_QUEST, "MainScene")]
	public void BackLeavesForTheLevelListOrInTheQuestTheMainMenu(string package, GAME_MODE mode, string scene)
	{
		// Index 0 of either package, opened in its mode, and Back decides the scene by mode.
		Play(package, 0, mode);
		Run("tap OnClickBack", "wait 1");
		Assert.Equal(scene, Host.SceneName());
	}

	[Theory]
	[InlineData("OnClickLevel", "LevelScene")]
	[InlineData("OnClickPixelArt", "ModeScene")]
	[InlineData("OnClickMain", "MainScene")]
	public void TheClearPopupsOtherButtonsLeaveForTheirScene(string button, string scene)
	{
		Play("Classic_novice", 0, GAME_MODE.CLASSIC);
		Solve();
		Run("tap " + button, "wait 1");
		Assert.Equal(scene, Host.SceneName());
	}

	[Fact]
	public void TheFirstArtLevelShowsTheTutorialOncePerInstall()
	{
		Start();
		Run("tap OnClickPlay");
		// The first Play on a fresh install shows the tutorial along with piece 0's hint copy.
		Assert.True(Find<PlaySceneHandler>().tutorial.activeSelf);
		Assert.True(Part("boxHintRoot0").gameObject.activeSelf);
		// Play starts the game twice on the same prefs, and the tutorial is not shown again.
		Play("novice_art", 0, GAME_MODE.ART);
		Assert.False(Find<PlaySceneHandler>().tutorial.activeSelf);
	}
}
