using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The seven-day reward cycle, kept in PlayerPrefs: "lastPlayed" is the time of the last reward
/// taken (or of the first play, see Init) and "DailyRewardDay" the number of days already taken in
/// the current cycle (0 to 7). A reward is due once a new day has begun since "lastPlayed".
/// </summary>
public static class DailyReward
{
	public enum TIME_TYPE
	{
		DAY_1,		// a new reward every calendar day
	}

	public static TIME_TYPE timeType = TIME_TYPE.DAY_1;
	/// <summary>Progressive: a missed day starts the cycle again from day 1.</summary>
	public static bool isProgressive = true;
	/// <summary>Repeat: after day 7 the cycle starts again from day 1; else the rewards end.</summary>
	public static bool isRepeatDailyReward = true;

	private const string lastPlayedKey = "lastPlayed";
	private const string dayKey = "DailyRewardDay";
	private const string dateFormat = "yyyy/MM/dd HH:mm:ss";

	/// <summary>
	/// Writes "lastPlayed" on the first play, so the next day is the first reward day. Call it
	/// once the menus have read "lastPlayed" (it does nothing once the key exists).
	/// </summary>
	public static void Init()
	{
		if (PlayerPrefs.HasKey(lastPlayedKey))
			return;

		PlayerPrefs.SetString(lastPlayedKey, DateTime.Now.ToString(dateFormat, CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	public static bool IsRewardDay()
	{
		return PeriodsSinceLastPlayed() >= 1 && (isRepeatDailyReward || TakenDays() < 7);
	}

	/// <summary>
	/// The 1-based day of today's reward (1 to 7), or 0 when the cycle has ended for good.
	/// </summary>
	public static int GetRewardDay()
	{
		int taken = TakenDays();
		if (taken >= 7)
			return 0;
		return taken + 1;
	}

	/// <summary>
	/// Whether the 1-based day was already taken in the current cycle.
	/// </summary>
	public static bool HasRecivedReward(int day)
	{
		return day <= TakenDays();
	}

	/// <summary>
	/// Marks today's reward as taken. Does nothing when no reward is due.
	/// </summary>
	public static void MarkTodayReward()
	{
		if (!IsRewardDay())
			return;

		PlayerPrefs.SetInt(dayKey, TakenDays() + 1);
		PlayerPrefs.SetString(lastPlayedKey, DateTime.Now.ToString(dateFormat, CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Days taken in the current cycle as it stands now: a missed day (progressive) or a finished
	/// cycle on a new day (repeat) counts as 0.
	/// </summary>
	private static int TakenDays()
	{
		int taken = PlayerPrefs.GetInt(dayKey, 0);
		int periods = PeriodsSinceLastPlayed();

		if (isProgressive && periods > 1)
			return 0;
		if (taken >= 7 && isRepeatDailyReward && periods >= 1)
			return 0;
		return taken;
	}

	/// <summary>
	/// Whole days from "lastPlayed" to now by the calendar; 0 when it is missing or unreadable.
	/// </summary>
	private static int PeriodsSinceLastPlayed()
	{
		DateTime last;
		if (!DateTime.TryParseExact(PlayerPrefs.GetString(lastPlayedKey, string.Empty), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out last))
			return 0;

		return (DateTime.Now.Date - last.Date).Days;
	}
}
