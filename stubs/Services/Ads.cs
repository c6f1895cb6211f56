// Stands in for the ad network plugin (AdManager, AdEntry, Banner, BannerAnchor): a banner that is
// "shown" between Run and Stop (its height is kept free at the bottom of the screen), interstitials
// that never show, and a rewarded video that "plays" for a short moment of game time and then
// reports its result to the caller. Tests may set VideoAvailable to false: no video, result false.
// AdManager is a class (not static) because src's Context has a field of its type; use it statically.
using System;
using Holoville.HOTween;
using UnityEngine;

public enum AdEntry { ENTRY_1, ENTRY_2, ENTRY_3 }

/// <summary>The banner view (only a field type in the game).</summary>
public class Banner { }

public class BannerAnchor
{
	public static bool BannerActive;
}

public class AdManager
{
	/// <summary>Test hook: whether a rewarded video is ready to show.</summary>
	public static bool VideoAvailable = true;
	/// <summary>How long a rewarded video plays, in seconds of game time.</summary>
	public static float VideoSeconds = 0.2f;
	/// <summary>Rewarded videos played to the end.</summary>
	public static int VideosShown;

	public static bool IsRunning { get; private set; }
	public static int InterstitialSkipSeconds { get; private set; }

	public static void Run(AdEntry entry)
	{
		IsRunning = true;
		Debug.Log("[ads] run " + entry + ", banner shown");
	}

	public static void Stop()
	{
		IsRunning = false;
		Debug.Log("[ads] stopped");
	}

	public static void SkipInterstitial(int seconds)
	{
		InterstitialSkipSeconds = seconds;
		Debug.Log("[ads] no interstitial for " + seconds + " s");
	}

	/// <summary>100 px while the banner shows, 0 when ads are stopped or the player is rich.</summary>
	public static int GetBannerHeightInPixel()
	{
		return IsRunning && !PriveLio.Store.UncleBill.IsRich ? 100 : 0;
	}

	public static bool IsPossibleToShowVideo()
	{
		return VideoAvailable;
	}

	/// <summary>Plays a rewarded video; done(true) comes when it has played to the end.</summary>
	public static void ShowVideo(string placement, Action<bool> done, int n = 0)
	{
		bool ok = VideoAvailable;
		Debug.Log("[ads] rewarded video " + placement + (ok ? " plays" : ": none available"));
		Sequence wait = new Sequence(new SequenceParms().OnComplete(() =>
		{
			if (ok) VideosShown++;
			Debug.Log("[ads] rewarded video " + placement + (ok ? " watched" : " failed"));
			if (done != null) done(ok);
		}));
		wait.AppendInterval(ok ? VideoSeconds : 0f);
		wait.Play();
	}

	internal static void Reset()
	{
		VideoAvailable = true;
		VideoSeconds = 0.2f;
		VideosShown = 0;
		IsRunning = false;
		InterstitialSkipSeconds = 0;
		BannerAnchor.BannerActive = false;
	}
}
