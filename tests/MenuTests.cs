// The menus: main menu, mode list, package list, level list and their popups, driven from the host.
using System;
using System.Linq;
using PriveLio;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Takes only the active objects whose host path falls under the given pager page, so slots on
	/// a hidden page or past the package's last level are left out.
	/// </summary>
	static LevelItem[] Slots(int page)
	{
		return Host.ActiveObjects().Where(g => Host.PathOf(g).StartsWith("LevelScene/pager/pages/page" + page + "/LevelItem") && g.GetComponent<LevelItem>() != null)
			.Select(g => g.GetComponent<LevelItem>()).ToArray();
	}

	/// <summary>Changes scene as the game's code does, and runs a frame so the old scene is gone.</summary>
	void Enter(string scene, object param = null) { Scene.ChangeTo(scene, param); Host.Frames(1); }

	/// <summary>A second start of the game (a later run), then Play: the mode list.</summary>
	void StartLaterRunInModeList()
	{
		// Two starts make the second run a later run, so Play leads to the mode list instead of
		// the first art level.
		Start();
		Start();
		Run("tap OnClickPlay");
		Assert.Equal("ModeScene", Host.SceneName());
	}

	[Fact]
	public void PlayOnAFirstRunOpensTheFirstArtLevelAndOnALaterRunTheModeList()
	{
		Start();
		Run("tap OnClickPlay");
		Assert.Equal("PlayScene", Host.SceneName());
		Assert.Same(Root.packages[0].levels[0], Root.currentLevel);
		Assert.Contains("text=\"Level - 1\"", Run("screen"));

		// Same prefs, second start: this Play takes the later-run path.
		Start();
		Run("tap OnClickPlay");
		Assert.Equal("ModeScene", Host.SceneName());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheModeListShowsOneRowPerModeButArtAndARowOpensItsPackages()
	{
		StartLaterRunInModeList();
		// The rows are read by indexed path ModeItem[1] to ModeItem[4], in the order the names
		// assertion expects.
		ModeItem[] rows = Enumerable.Range(1, 4).Select(i => Item<ModeItem>("ModeItem[" + i + "]")).ToArray();
		Assert.Equal(new[] { "Classic", "Spin", "Mirror", "Coming Soon" }, rows.Select(r => r.name.text));
		Assert.Equal(new[] { "mode_green", "mode_blue", "mode_purple", "mode_yellow" }, rows.Select(r => r.bg.spriteName));
		Assert.Equal(new[] { "mode_classic", "mode_spin", "mode_mirror", "icon_lock02" }, rows.Select(r => r.modeIcon.spriteName));
		for (int i = 0; i < 4; i++) Assert.Equal(6.88f - (i + 1) * 3.25f, rows[i].transform.localPosition.y, 3);   // by enum value: ART's slot stays empty
		// Only the spin row (rows[1]) is expected to turn its icon background by 45 degrees.
		Assert.Equal(45f, rows[1].modeIconBg.transform.localEulerAngles.z, 3);
		// spin and mirror are closed: masked, no taps, "Coming Soon!"
		Assert.True(rows[0].boxCollider.enabled);
		Assert.False(rows[0].desc.gameObject.activeSelf);
		foreach (ModeItem closed in rows.Skip(1).Take(2))
		{
			Assert.False(closed.boxCollider.enabled);
			Assert.True(closed.modeMask.activeSelf);
			Assert.Equal("Coming Soon!", closed.desc.text);
		}

		// The host reports a tap on a row with its collider off instead of calling the handler.
		Assert.Contains("takes no taps", Run("tap OnClickMode ModeItem[2]"));
		Run("tap OnClickMode ModeItem[1]");
		Assert.Equal("PackageScene", Host.SceneName());
		Assert.Equal("Novice", Item<PackageItem>("PackageItem").packageName.text);
		// Two back presses lead from the package list all the way to the main menu.
		Run("key Escape", "key Escape");
		Assert.Equal("MainScene", Host.SceneName());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void APackageListShowsItsStarTotalAndALockedPackageIsBoughtWithCoins()
	{
		Start();
		Data.Package spin = Root.packages.Single(p => p.name == "spin_novice");
		// Two cleared levels give the package scene's star total of "2".
		spin.levels[0].record.isClear = spin.levels[1].record.isClear = true;
		// 130 coins against the price of 100 shown on the row leave 30 after buying.
		Wallet.Gain("coin", 130, null);
		spin.record.isLocked = true;   // the main menu unlocks every package (on entry and on each coin change)
		Enter("PackageScene", GAME_MODE.SPIN);   // as the (closed) spin row would
		Assert.Equal("2", Find<PackageSceneHandler>().starCountText.text);
		PackageItem row = Item<PackageItem>("PackageItem");
		Assert.Equal("pack_gray", row.bg.spriteName);
		Assert.Equal("100", row.unlockCoinText.text);

		Run("tap OnClickPackage PackageItem");
		Assert.Equal("BuyPackagePopup", Scene.CurrentPopup().name);
		Assert.Equal("Spin Novice", Find<BuyPackagePopupHandler>().nameText.text);
		Run("tap OnClick_buy");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(30, Wallet.GetItemCount("coin"));
		Assert.False(spin.record.isLocked);
		row = Item<PackageItem>("PackageItem");   // the list was redrawn
		Assert.Equal("pack_blue", row.bg.spriteName);
		// The row shows the two levels cleared above, out of the total of 5 that the row displays.
		Assert.Equal("2/5", row.packageInfoText.text);
		Assert.Equal("icon_star", row.packageInfoIcon.spriteName);

		Run("tap OnClickPackage PackageItem");
		Assert.Equal("LevelScene", Host.SceneName());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheLevelListShowsItsFirstPageWithIconsAndTheSecondAfterAPageChange()
	{
		Start();
		Run("tap OnClickPlay");   // first run: the first art level
		Data.Level[] levels = Root.packages[0].levels;
		// Level 1 cleared and level 2 unlocked give slot 1 a star, slot 2 a playable pink slot and
		// slot 3 a lock.
		levels[0].record.isClear = true;
		levels[1].record.locked = false;
		// Back from the level that Play opened lands on its package's level list.
		Run("tap OnClickBack");
		Assert.Equal("LevelScene", Host.SceneName());
		Assert.Equal("Novice Art", Find<LevelSceneHandler>().title.text);

		LevelItem[] page = Slots(0);
		Assert.Equal(20, page.Length);
		Assert.Equal("01", page[0].levelText.text);
		Assert.True(page[0].starIcon.activeSelf);
		Assert.Equal("level_pink", page[1].bg.spriteName);
		Assert.Equal("02", page[1].levelText.text);
		Assert.False(page[1].starIcon.activeSelf);
		Assert.Equal("icon_lock02", page[2].icon.spriteName);
		Assert.False(page[2].boxCollider.enabled);
		Assert.Equal("icon_gift", page[19].icon.spriteName);   // every 20th level

		// The wait lets the page turn finish, and after it page 0's slots are no longer active.
		Run("tap OnClickNext pager", "wait 0.5");
		Assert.Empty(Slots(0));
		page = Slots(1);
		Assert.Equal(10, page.Length);   // 30 levels: the slots past the last are disabled
		Assert.Equal("level_gray", page[0].bg.spriteName);

		Run("tap OnClickPrev pager", "wait 0.5");
		// LevelItem[3] is the locked third level, and LevelItem[2] opens the unlocked second
		// level, levels[1].
		Assert.Contains("takes no taps", Run("tap OnClickLevel page0/LevelItem[3]"));
		Run("tap OnClickLevel page0/LevelItem[2]");
		Assert.Equal("PlayScene", Host.SceneName());
		Assert.Same(levels[1], Root.currentLevel);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TenClearsUnlockTheQuestPopupThenTheMainMenuButtonAndItsPopup()
	{
		StartLaterRunInModeList();
		Run("key Escape");
		Assert.False(Find<MainSceneHandler>().btnSpecialQuest.activeSelf);
		// CheatClearLevel supplies the ten clears, and the unlock popup appears once the package's
		// level list is entered.
		Run("tap CheatClearLevel", "tap OnClickPlay", "tap OnClickMode ModeItem[1]", "tap OnClickPackage PackageItem");
		Assert.Equal("ModeOpenPopup", Scene.CurrentPopup().name);
		Assert.Equal("Quest Unlock!", Find<ModeOpenPopupHandler>().title.text);

		Run("tap OnClickOK");
		Assert.Equal("MainScene", Host.SceneName());
		Assert.False(Scene.IsPopupOpen());
		MainSceneHandler main = Find<MainSceneHandler>();
		Assert.True(main.btnSpecialQuest.activeSelf);
		Assert.Equal("D-6", main.specialQuestTime.text);   // seven days from now

		Run("tap OnClickSpecialPuzzle");
		Assert.Equal("SpecialQuestPopup", Scene.CurrentPopup().name);
		// The quest package opened is the one at the saved SpecialQuestPackageIndex.
		Assert.Same(Root.specialPackages[PlayerPrefs.GetInt("SpecialQuestPackageIndex")], Root.currentPackage);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheDataSetButtonSwitchesAAndBAndTheChoiceIsKept()
	{
		Start();
		// Each tap flips the set. The first gives A, the second gives B, and the first package's
		// name follows the set.
		Run("tap OnClickDataSelector");
		Assert.Equal("Data Set : A", Find<MainSceneHandler>().dataSelector.text);
		Assert.Equal("classic_a", Root.packages[0].name);
		Run("tap OnClickDataSelector");
		Assert.Equal("Data Set : B", Find<MainSceneHandler>().dataSelector.text);
		Assert.Equal("classic_b", Root.packages[0].name);

		// After a restart set B is still loaded, so the classic row is named "Set B".
		Start();
		Run("tap OnClickPlay", "tap OnClickMode ModeItem[1]");
		Assert.Equal("Set B", Item<PackageItem>("PackageItem").packageName.text);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TooFewCoinsForALockedPackageOpenTheStoreAndKeepItLocked()
	{
		Start();
		Data.Package spin = Root.packages.Single(p => p.name == "spin_novice");
		spin.record.isLocked = true;
		Enter("PackageScene", GAME_MODE.SPIN);
		// No coins were given, so the buy button opens the store and the package stays locked.
		Run("tap OnClickPackage PackageItem", "tap OnClick_buy");
		Assert.Equal("StorePopup", Scene.CurrentPopup().name);
		Assert.True(spin.record.isLocked);
	}

	[Fact]
	public void TheLevelListOpensOnTheSavedPageAndAlwaysUnlocksTheFirstLevel()
	{
		StartLaterRunInModeList();
		Data.Package classic = Root.packages.Single(p => p.name == "Classic_novice");
		// The first level is locked until the level list opens. Opening the list unlocks it and
		// writes it at once under its per-level PlayerPrefs key.
		Assert.True(classic.levels[0].record.locked);
		Run("tap OnClickMode ModeItem[1]", "tap OnClickPackage PackageItem");
		Assert.False(classic.levels[0].record.locked);
		Assert.Contains("\"locked\":false", PlayerPrefs.GetString("Data.level.Classic_novice.0"));
		Assert.Equal("icon_gift", Slots(0)[9].icon.spriteName);   // Classic_novice: every 10th level

		Data.Package art = Root.packages[0];
		// A saved page of 1 makes the 30-level art list open on its second page, which has 10
		// slots.
		art.record.page = 1;
		Root.currentPackage = art;
		Enter("LevelScene", GAME_MODE.ART);
		Assert.Empty(Slots(0));
		Assert.Equal(10, Slots(1).Length);
	}

	[Fact]
	public void UnderTwoDaysTheQuestCountdownShowsHoursMinutesSeconds()
	{
		Start();
		Run("tap CheatClearLevel");
		PlayerPrefs.SetInt("SpecialQuestAnimation", 1);
		// The end time is 27 h 5 min ahead, in the yyyyMMddHHmmss form that is read back. The
		// pattern also accepts minute 04 because seconds pass before the text is drawn.
		PlayerPrefs.SetString("SpecialQuestEndTime", DateTime.Now.AddHours(27).AddMinutes(5).ToString("yyyyMMddHHmmss"));
		Enter("MainScene", true);   // true: the quest popup is queued on entry
		Assert.Matches("^27:0[45]:[0-5][0-9]$", Find<MainSceneHandler>().specialQuestTime.text);
		Assert.Equal("SpecialQuestPopup", Scene.CurrentPopup().name);
	}

	[Fact]
	public void TheArtUnlockSeenMakesTheSecondModeRowPulseOnce()
	{
		Start();
		Run("tap CheatClearLevel");
		// With the art unlock animation marked seen, the next mode list is expected to pulse
		// ModeItem[2] only.
		Root.options.record.sawPixelArtModeUnlockAni = true;
		Enter("ModeScene");
		Run("wait 0.5");
		Assert.True(Item<ModeItem>("ModeItem[2]").transform.localScale.x > 1.01f);
		Assert.Equal(1f, Item<ModeItem>("ModeItem[1]").transform.localScale.x, 3);

		// Leaving and coming back shows that the pulse is not repeated.
		Enter("MainScene");
		Enter("ModeScene");
		Run("wait 0.5");
		Assert.Equal(1f, Item<ModeItem>("ModeItem[2]").transform.localScale.x, 3);
	}
}
