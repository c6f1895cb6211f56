// Daily reward, special quest, store and coins, settings, notice, quit popup and reminders, from the host.
using System;
using System.Globalization;
using System.Linq;
using PriveLio;
using UnityEngine;
using Xunit;

public class RewardTests : GameTest
{
	/// <summary>
	/// Joins the open popups' names with commas, giving "" when none is open.
	/// </summary>
	static string Popups() { return string.Join(",", Host.Popups().Select(p => p.name)); }
	/// <summary>
	/// Formats with the invariant culture so the "/" separators are kept whatever the machine's
	/// culture.
	/// </summary>
	static string DaysAgo(int days) { return DateTime.Now.AddDays(-days).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture); }

	/// <summary>Saved data as a later run finds it (a first run, then these keys), then the game started again.</summary>
	void Restart(params (string key, object value)[] prefs)
	{
		// Ints are saved as ints and every other value is cast to string, so any other type
		// throws.
		foreach (var p in prefs)
			if (p.value is int i) PlayerPrefs.SetInt(p.key, i); else PlayerPrefs.SetString(p.key, (string)p.value);
		// Saves before Start so the restarted game reads these values.
		PlayerPrefs.Save();
		Start();
	}

	[Fact]
	public void TheDailyRewardOnASecondDayAddsThatDaysCoinsAndMarksIt()
	{
		Start();
		Assert.Equal("", Popups());   // the first run only notes the day
		// Played yesterday with day 1 taken, so today is expected to be day 2.
		Restart(("lastPlayed", DaysAgo(1)), ("DailyRewardDay", 1));
		Assert.Equal("DailyRewardPopup", Popups());
		Assert.Equal(new[] { "10", "20", "50", "30", "40", "50", "100" }, Enumerable.Range(1, 7).Select(d => Item<DailyRewardItem>("DailyRewardItem[" + d + "]").coinText.text));
		Assert.Equal("Today!", Item<DailyRewardItem>("DailyRewardItem[2]").dayText.text);
		Assert.True(Item<DailyRewardItem>("DailyRewardItem[1]").check.activeSelf);
		Assert.False(Item<DailyRewardItem>("DailyRewardItem[2]").check.activeSelf);

		Run("tap OnClickCollect", "wait 0.5");
		Assert.True(Item<DailyRewardItem>("DailyRewardItem[2]").check.activeSelf);   // fading in
		Run("wait 3");
		// 20 is day 2's amount in the table above.
		Assert.Equal(20, Coins);
		Assert.Equal(2, PlayerPrefs.GetInt("DailyRewardDay"));
		Assert.Equal("", Popups());
		Assert.Equal("20", Find<TopOverlayHandler>().coin.count.text);
		Start();
		Assert.Equal("", Popups());   // taken today
		Assert.Equal(20, Coins);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void AQuestTileOpensItsLevelInQuestModeAndTheSecondQuestStartsOnceTheFirstIsCleared()
	{
		Start();
		Run("tap CheatClearLevel");
		Data.Package quest = Root.specialPackages[0];
		// Every quest level except the first is marked clear and saved, so clearing the first
		// completes the quest.
		foreach (Data.Level l in quest.levels.Skip(1)) { l.record.isClear = true; l.SaveContext(); }
		Restart(("SpecialQuestPackageIndex", 0));   // the code's own date rule picks quest 1 on a fresh install
		quest = Root.specialPackages[0];
		Run("tap OnClickSpecialPuzzle", "wait 5");
		Assert.Contains("SpecialQuestPopup  text=\"Special Quest 1\"", Run("screen"));
		// The first tile's button is active, so the level can be opened.
		Assert.True(Host.FindActive("SpecialQuestItem[1]/button") != null);

		Run("tap OnClickItem SpecialQuestItem[1]", "wait 1");
		Assert.Equal("PlayScene", Host.SceneName());
		Assert.Equal("", Popups());
		Assert.Same(quest.levels[0], Root.currentLevel);

		Solve();
		Run("wait 4");
		Assert.Equal("ClearPopup", Popups());
		Assert.False(Item<ClearPopupHandler>("ClearPopup").btnNext.activeSelf);   // quest mode: back to the main menu only
		Assert.Equal(1, PlayerPrefs.GetInt("SpecialQuestPlay"));
		Run("tap OnClickMain", "wait 3");
		Assert.Equal("SpecialQuestPopup", Popups());
		// Completing the quest marks each level clear with its unlock animation flag set.
		Assert.True(quest.levels.All(l => l.record.isClear && l.record.isUnlockAnimation));
		Assert.Equal(1, PlayerPrefs.GetInt("SawSpecialQuestAnimation0"));

		Start();
		// Quest 1 is finished, so the restart moves the index to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("SpecialQuestPackageIndex"));
		Assert.Contains("SpecialQuestPopup  text=\"Special Quest 2\"", Run("tap OnClickSpecialPuzzle", "screen"));
		DateTime end = DateTime.ParseExact(PlayerPrefs.GetString("SpecialQuestEndTime"), "yyyyMMddHHmmss", null);
		// The new end is expected seven days ahead, and the 6.99 lower bound allows for the time
		// the test itself takes.
		Assert.InRange((end - DateTime.Now).TotalDays, 6.99, 7.0);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void AStorePurchaseGivesNothingAndTheNeedCoinsVideoGivesTenCoins()
	{
		Start();
		Run("tap OnClickStore");
		// Six items, with the coin amounts and the ad removal in store order.
		Assert.Equal(new[] { "100", "200", "560", "1265", "2895", "Remove Ads" }, Enumerable.Range(1, 6).Select(i => Item<StoreItem>("StoreItem[" + i + "]").itemName.text));
		Assert.Equal("badge_hot", Item<StoreItem>("StoreItem[3]").badge.spriteName);
		Assert.Contains("US$ 4.99", Item<StoreItem>("StoreItem[3]").priceText.text);

		Run("tap OnClickStoreItem StoreItem[3]");   // the billing stand-in answers "not paid"
		Assert.Equal(0, Coins);
		// A refused purchase must not leave the scene locked.
		Assert.False(Scene.IsLocked);
		Run("tap OnClickClose");
		Assert.False(StorePopupHandler.buyItem);
		Assert.Equal("NeedCoinsPopup", Popups());

		Run("tap OnClickWatch", "wait 3");
		// One store video gives 10 coins and closes the offer.
		Assert.Equal(10, Coins);
		Assert.Equal(1, RewardVideoAds.GetStoreRewardAdsViewCount());
		Assert.Equal("", Popups());
		Assert.False(Scene.IsLocked);
		Assert.Equal("10", Find<TopOverlayHandler>().coin.count.text);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheFourthStoreVideoOfADayIsRefusedAndANewDayAllowsOneAgain()
	{
		// Two views already today, so the next one makes 3, and after that the offer no longer
		// opens.
		Restart(("REWARD_VIDEO_STORE_VIEW_COUNT", 2), ("REWARD_VIDEO_STORE_VIEW_TIME", DaysAgo(0)));
		Run("tap OnClickStore", "tap OnClickClose", "tap OnClickWatch", "wait 3");
		Assert.Equal(3, RewardVideoAds.GetStoreRewardAdsViewCount());
		Run("tap OnClickStore", "tap OnClickClose");
		Assert.Equal("", Popups());

		// A view time from yesterday starts a new count, so one view gives a count of 1 and coins
		// reach 10 + 10 = 20.
		Restart(("REWARD_VIDEO_STORE_VIEW_TIME", DaysAgo(1)));
		Run("tap OnClickStore", "tap OnClickClose");
		Assert.Equal("NeedCoinsPopup", Popups());
		Run("tap OnClickWatch", "wait 3");
		Assert.Equal(1, RewardVideoAds.GetStoreRewardAdsViewCount());
		Assert.Equal(20, Coins);
	}

	[Fact]
	public void SettingsAreKeptAndTheNotificationToggleSchedulesFutureRemindersAndRemovesThem()
	{
		Start();
		// Turns background music and notifications off, and the settings survive the restart
		// below.
		Run("tap OnClickSetting", "tap OnClickBGM", "tap OnClickNotification");
		Assert.Null(AudioDevice.Music);
		Assert.Empty(Alarm.Schedule);
		Start();
		Assert.Null(AudioDevice.Music);
		Assert.Contains("notiIcon  sprite=icon_noti_off", Run("tap OnClickSetting", "screen"));
		Assert.Contains("bgmIcon  sprite=icon_bgm_off", Run("screen"));

		Run("tap OnClickNotification", "tap OnClickBGM");
		Assert.Equal("main_bgm", AudioDevice.Music);
		var alarms = Alarm.Schedule;
		// Reminders are on the hour at 16:00 or 23:00, all in the future and before seven days
		// from today, at most 14.
		Assert.InRange(alarms.Count, 1, 14);
		Assert.All(alarms, a => { Assert.True(a.when > DateTime.Now); Assert.Contains(a.when.Hour, new[] { 16, 23 }); Assert.Equal(0, a.when.Minute); });
		Assert.True(alarms.Last().when < DateTime.Now.Date.AddDays(7));
		Run("tap OnClickNotification");
		Assert.Empty(Alarm.Schedule);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheNoticePopupShowsVersionNewerThanTheSavedOneButNotOnAFirstInstall()
	{
		string before = Environment.GetEnvironmentVariable("GAME_BUNDLE_VERSION");
		try
		{
			// The two-digit patch part checks that versions are compared by number and not as
			// text. A first install shows no notice.
			Environment.SetEnvironmentVariable("GAME_BUNDLE_VERSION", "1.2.10");   // a two-digit part
			Start();
			Assert.Equal("", Popups());
			Environment.SetEnvironmentVariable("GAME_BUNDLE_VERSION", "1.3.0");
			Start();
			Assert.Equal("NoticePopup", Popups());
			Assert.Contains("NoticePopup  text=\"v1.3.0\"", Run("screen"));
			// The host's quit command ends the run, so the restart reads the saved version.
			Run("tap OnClickClose", "quit");
			Start();
			Assert.Equal("", Popups());
			// 1.3.0 is saved as 1003000, three digits per part, which puts 1.2.10 (1002010) below
			// it.
			Assert.Equal(1003000, PlayerPrefs.GetInt("SavedNoticePopupVersion"));
		}
		finally { Environment.SetEnvironmentVariable("GAME_BUNDLE_VERSION", before); }
	}

	[Fact]
	public void TheQuitPopupKeepsOrQuitsAndRemindersAreScheduledAtQuitAndClearedAtStart()
	{
		Start();
		Assert.Contains("QuitPopup  text=\"Do you really want to\\nquit the game?\"", Run("key Escape", "screen"));
		Run("tap OnClickKeep");
		Assert.Equal("", Popups());
		Assert.Empty(Alarm.Schedule);
		// Pausing schedules the reminders, and quitting does so too.
		Run("pause");
		Assert.NotEmpty(Alarm.Schedule);
		Run("resume", "key Escape", "tap OnClickQuit");
		Assert.True(Player.HasQuit);
		Assert.InRange(Alarm.Schedule.Count, 1, 14);
		Start();
		// The next start clears any reminders left from the last run.
		Assert.Empty(Alarm.Schedule);
	}

	[Fact]
	public void AModeUnlockPopupAnimatesBeforeItTakesTapsAndSavesItsSeenFlag()
	{
		Start();
		// Opened directly with SPIN, without a scene's unlock flow.
		Scene.ShowPopup("ModeOpenPopup", GAME_MODE.SPIN, null);
		Run("wait 1");
		Assert.Contains("ModeOpenPopup/title  text=\"Mode Unlock!\"", Run("screen"));
		// The SPIN popup turns its background by 45 degrees.
		Assert.Equal(45f, Item<ModeOpenPopupHandler>("ModeOpenPopup").bg.transform.localEulerAngles.z, 3);
		Run("tap OnClickOK");
		Assert.Equal("ModeOpenPopup", Popups());   // still animating
		Run("wait 2", "tap OnClickOK");
		Assert.Equal("", Popups());
		Start();
		// The seen flag has been saved, because it is still set after a restart.
		Assert.True(Root.options.record.sawSpinModeUnlockAni);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheCycleRestartsAfterAMissedDayAndAfterDaySeven()
	{
		Start();
		// A missed day (last played two days ago) restarts the cycle at day 1, not yet received.
		Restart(("lastPlayed", DaysAgo(2)), ("DailyRewardDay", 3));
		Assert.Equal("Today!", Item<DailyRewardItem>("DailyRewardItem[1]").dayText.text);
		Assert.False(DailyReward.HasRecivedReward(1));
		// After day 7 the cycle wraps to day 1, worth 10 coins.
		Restart(("lastPlayed", DaysAgo(1)), ("DailyRewardDay", 7));
		Assert.Equal(1, DailyReward.GetRewardDay());
		Run("tap OnClickCollect", "wait 3");
		Assert.Equal(10, Coins);
		Assert.False(DailyReward.IsRewardDay());
	}

	[Fact]
	public void ADoubledRewardPaysTwiceAfterAVideoAndAFailedVideoPaysNothing()
	{
		Start();
		// Day 6 was taken yesterday, so today is day 7 at 100 coins, doubled to 200.
		Restart(("lastPlayed", DaysAgo(1)), ("DailyRewardDay", 6));
		// With no video available the double pays nothing and the popup stays open.
		AdManager.VideoAvailable = false;
		Run("tap OnClickDouble", "wait 3");
		Assert.Equal(0, Coins);
		Assert.Equal("DailyRewardPopup", Popups());
		AdManager.VideoAvailable = true;
		Run("tap OnClickDouble", "wait 3");
		Assert.Equal(200, Coins);
		Assert.Equal("", Popups());
	}

	[Fact]
	public void AnExpiredFirstQuestMovesToTheSecondWithANewEndTime()
	{
		Start();
		Run("tap CheatClearLevel");
		// The end time is a minute past, so the quest moves to index 1 with a fresh seven-day end,
		// shown as D-6.
		Restart(("SpecialQuestAnimation", 1), ("SpecialQuestPackageIndex", 0), ("SpecialQuestEndTime", DateTime.Now.AddMinutes(-1).ToString("yyyyMMddHHmmss")));
		Assert.Equal(1, PlayerPrefs.GetInt("SpecialQuestPackageIndex"));
		Assert.True(Host.FindActive("btnSpecialQuest") != null);
		Assert.StartsWith("D-6", Find<MainSceneHandler>().specialQuestTime.text);
	}

	[Fact]
	public void APaidPurchaseGivesItsCoinsAndSkipsTheNeedCoinsPopup()
	{
		Start();
		Run("tap OnClickStore");
		// The next purchase is answered as paid, so the first item gives its 100 coins.
		PriveLio.Store.UncleBill.AnswerNextPurchase(true);
		Run("tap OnClickStoreItem StoreItem[1]", "wait 2", "tap OnClickClose");
		Assert.Equal(100, Coins);
		Assert.True(StorePopupHandler.buyItem);
		Assert.Equal("", Popups());
	}
}
