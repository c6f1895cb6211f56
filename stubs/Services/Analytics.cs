// Stands in for the analytics plugins (PriveLio.DWATTHelper and its light form DWATTLight, Flurry,
// AppsFlyer): events are only written to the log. FlurryHelper and AppsFlyerManager are only the
// types of src's Context slots.
using UnityEngine;

namespace PriveLio
{
	public class DWATTHelper
	{
		static string stage;

		public static void logEvent(string name, params object[] args)
		{
			Debug.Log("[analytics] " + name + (args != null && args.Length > 0 ? " " + string.Join(", ", args) : ""));
		}

		public static void startStageEvent(string stageName)
		{
			stage = stageName;
			Debug.Log("[analytics] stage start " + stageName);
		}

		public static void endStageEvent(bool success, int score)
		{
			Debug.Log("[analytics] stage end " + stage + (success ? " cleared " : " failed ") + score);
			stage = null;
		}

		internal static void Reset() { stage = null; }
	}

	public class FlurryHelper { }

	public class AppsFlyerManager { }
}

public static class DWATTLight
{
	public static void logEvent(string name, params object[] args)
	{
		PriveLio.DWATTHelper.logEvent(name, args);
	}
}
