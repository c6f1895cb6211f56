// Stands in for the maker's native bridge (PriveLio.NativeInterface): the app's bundle version comes
// from the environment variable GAME_BUNDLE_VERSION (default "1.0.0"); quitting quits the player.
using System;
using UnityEngine;

namespace PriveLio
{
	public static class NativeInterface
	{
		public static string GetBundleVersion()
		{
			string v = Environment.GetEnvironmentVariable("GAME_BUNDLE_VERSION");
			return string.IsNullOrEmpty(v) ? "1.0.0" : v;
		}

		public static void ApplicationQuit()
		{
			Debug.Log("[native] quit");
			Application.Quit();
		}
	}
}
