using UnityEngine;

namespace PriveLio
{
	public class PlatformContext
	{
		public bool isFirstRun;
	}

	/// <summary>
	/// Starts the maker's platform: the Context slots, the first-run flag and the framework's object.
	/// </summary>
	public static class Platform
	{
		public static PlatformContext Info
		{
			get { return Context.BMPlatform; }
		}

		/// <summary>
		/// Whether the player agreed in the consent dialog.
		/// </summary>
		public static bool IsGDPRAgreed
		{
			get { return BMGDPR.IsAgreed; }
		}

		/// <summary>
		/// Called by Director.Awake each time the Unity scene "play" loads. In a fresh world (no
		/// framework object yet) every static state of the framework starts over first.
		/// </summary>
		public static void Init()
		{
			if(!FrameworkRunner.Exists)
			{
				Reset();
			}
			FrameworkRunner.Ensure();

			if(Context.BMPlatform == null)
			{
				PlatformContext info = new PlatformContext();
				info.isFirstRun = !PlayerPrefs.HasKey("FirstRun");
				PlayerPrefs.SetInt("FirstRun", 1);
				PlayerPrefs.Save();
				Context.BMPlatform = info;
			}
			if(Context.UncleBill == null)
			{
				Context.UncleBill = new UncleBillContext();
				Context.AdManager = new AdManager();
				Context.DWATT = new DWATTHelper();
				Context.Flurry = new FlurryHelper();
				Context.AppsFlyerHelper = new AppsFlyerManager();
			}
		}

		/// <summary>
		/// Forgets the framework's static state: scenes, popups, input handlers, pool, loaded data and
		/// the Context slots. Tests call it after Player.Reset().
		/// </summary>
		public static void Reset()
		{
			Scene.Reset();
			InputManager.Reset();
			BMPool.Reset();
			Wallet.Reset();
			DataContainer<global::Data.Root>.Reset();
			Context.BMPlatform = null;
			Context.UncleBill = null;
			Context.AdManager = null;
			Context.DWATT = null;
			Context.Flurry = null;
			Context.AppsFlyerHelper = null;
		}

		/// <summary>
		/// Marks where the app resumes if the OS kills it during an outside activity (a video ad).
		/// </summary>
		public static void SetRecoverPoint(string point)
		{
			Debug.Log("[platform] recover point " + point);
		}
	}
}
