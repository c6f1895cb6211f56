/*
 * Schedules local notifications for the next seven days at the hours in DAILY_ALARM_HOURS, each
 * with a message picked at random from a fixed list. Registration first calls
 * UnregisterDailyAlarm, then stops if notifications are turned off in the settings popup. Slots
 * whose hour has already been reached today are skipped. Each alarm key joins the "DailyAlarm"
 * prefix, the day offset and the hour.
 */
using UnityEngine;
using System;
using PriveLio;

public static class BAPAlarm
{
    #region DAILY ALARM
    /// <summary>
    /// Hours on the 24-hour clock, compared against TimeOfDay.Hours.
    /// </summary>
    private static int[] DAILY_ALARM_HOURS = { 16, 23 };

    public static void RegisterDailyAlarm()
    {
        UnregisterDailyAlarm();

        if (SettingPopupHandler.EnableNotification == false)
            return;

        string[] alarmMessageList = new string[] {
            "Get relax with Block! Art Puzzle",
            "Wake up your brain with Block! Art Puzzle",
            "Come and fit more Block!",
            "Fit the blocks and solve the puzzles!",
            "Fit the blocks and make your own art!",
            "You can make your art by fit the blocks!",
            "Play Now! You can fit more blocks!",
            "It’s time to play Block! Art Puzzle",
            "Block! Art Puzzle is the best way to pass time",
            "Play everyday and get more rewards!",
            "Get more rewards and play different modes!",
            "Experience various modes in Block! Art Puzzle"
        };

        TimeSpan nowTimeSpan = DateTime.Now.TimeOfDay;

        // i is the day offset from today, 0 through 6. For example, at 17:30 on day 0 the 16 slot
        // is skipped and the 23 slot is kept.
        for (int i = 0; i < 7; ++i)
        {
            for (int j = 0; j < DAILY_ALARM_HOURS.Length; ++j)
            {
                if (i == 0 && nowTimeSpan.Hours >= DAILY_ALARM_HOURS[j])
                    continue;

                int randomIndex = UnityEngine.Random.Range(0, alarmMessageList.Length);
                string title = "Block Art Puzzle";
                string message = alarmMessageList[randomIndex];
                // Moves the current time onto the alarm hour with minutes and seconds cut to zero,
                // then adds i days. For example, now 10:25:40 with hour 16 adds 6 hours, subtracts
                // 25 minutes and 40 seconds, and gives 16:00:00.
                DateTime date = DateTime.Now.AddHours(DAILY_ALARM_HOURS[j] - DateTime.Now.Hour).AddMinutes(-DateTime.Now.Minute).AddSeconds(-DateTime.Now.Second).AddDays(i);
                Debug.Log("RegisterDailyAlarm : " + date);
                // With i = 2 and hour 16 the key is "DailyAlarm216".
                Alarm.Register("DailyAlarm" + i + DAILY_ALARM_HOURS[j], title, message, date, false);
            }
        }
    }

    public static void UnregisterDailyAlarm()
    {
        Alarm.Unregister("DailyAlarm");
    }
    #endregion

    public static void UnregisterAll()
    {
        Alarm.AllUnregister();
    }
}
