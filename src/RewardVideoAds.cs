/*
 * Decides whether rewarded video ads can be offered for the store and for hints, with each kind
 * capped at 3 views per calendar day. A view count and the time of its last update are stored in
 * PlayerPrefs for each kind. An availability check first needs network access and a video ready in
 * AdManager. It then resets the count when the stored time falls on another day. Callers store the
 * new count through the setters, which also stamp the current time.
 */
using UnityEngine;
using System;

public static class RewardVideoAds
{
	public enum REWARD_VIDEO_ADS_TYPE
	{
		STORE,
		HINT
	};
	
	private static string storeCountString = "REWARD_VIDEO_STORE_VIEW_COUNT";
	private static string storeTimeString = "REWARD_VIDEO_STORE_VIEW_TIME";
	private static string hintCountString = "REWARD_VIDEO_HINT_VIEW_COUNT";
	private static string hintTimeString = "REWARD_VIDEO_HINT_VIEW_TIME";
	
	public static bool IsAvailableRewardVideoAds()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

        if (AdManager.IsPossibleToShowVideo() == false)
        {
            return false;
        }

		return true;
	}

    /// <summary>
    /// 상점에 해당되는 리워드 비디오 광고 타입
    /// </summary>
	public static bool IsAvailableStoreRewardAds()
	{
		if (IsAvailableRewardVideoAds() == false)
			return false;

		CheckRewardTimeAndResetCount(REWARD_VIDEO_ADS_TYPE.STORE);
		
		int storeRewardCount = PlayerPrefs.GetInt(storeCountString, 0);
		
		// Counts 0, 1 and 2 allow a view; a count of 3 or more blocks it.
		if (storeRewardCount < 3)
		{
			return true;
		}
		
		return false;
	}

    /// <summary>
    /// 힌트에 해당되는 리워드 비디오 광고 타입
    /// </summary>
	public static bool IsAvailableHintRewardAds()
	{
		if (IsAvailableRewardVideoAds() == false)
			return false;

		CheckRewardTimeAndResetCount(REWARD_VIDEO_ADS_TYPE.HINT);
		
		int hintRewardCount = PlayerPrefs.GetInt(hintCountString, 0);
		
		if (hintRewardCount < 3)
		{
			return true;
		}
	
		return false;
	}
	
	public static void CheckRewardTimeAndResetCount(REWARD_VIDEO_ADS_TYPE rewardType)
	{
		string keyTimeString = string.Empty;
		string keyCountString = string.Empty;
		
		if (rewardType == REWARD_VIDEO_ADS_TYPE.STORE)
		{
			keyTimeString = storeTimeString;
			keyCountString = storeCountString;
		}
		else if (rewardType == REWARD_VIDEO_ADS_TYPE.HINT)
		{
			keyTimeString = hintTimeString;
			keyCountString = hintCountString;
		}
		
		DateTime viewedDateTime = new DateTime();
		// If the time is missing or cannot be parsed, TryParse fails and the count is left as it
		// is. The setters write the time as "yyyy/MM/dd HH:mm:ss".
		if (DateTime.TryParse(PlayerPrefs.GetString(keyTimeString), out viewedDateTime))
		{
			// Compares calendar days, not 24-hour spans. A view saved late one evening is reset by
			// a check the next morning.
			if (viewedDateTime.ToString("yyyy-MM-dd").Equals(System.DateTime.Now.ToString("yyyy-MM-dd")) == false)
			{
				// Writes and saves only when there is a nonzero count to clear.
				if (PlayerPrefs.GetInt(keyCountString, 0) > 0)
				{
					PlayerPrefs.SetInt(keyCountString, 0);
					PlayerPrefs.Save();
				}
			}
		}
	}
	
	public static int GetStoreRewardAdsViewCount()
	{
		return PlayerPrefs.GetInt(storeCountString, 0);
	}
	
	public static void SetStoreRewardAdsViewCount(int count)
	{
		// The time is restamped on every set, including a set to 0.
		PlayerPrefs.SetString(storeTimeString, System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
		PlayerPrefs.SetInt(storeCountString, count);
		PlayerPrefs.Save();
	}
	
	public static int GetHintRewardAdsViewCount()
	{
		return PlayerPrefs.GetInt(hintCountString, 0);
	}
	
	public static void SetHintRewardAdsViewCount(int count)
	{
		PlayerPrefs.SetString(hintTimeString, System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
		PlayerPrefs.SetInt(hintCountString, count);
		PlayerPrefs.Save();
	}
	
}
