/*
 * Holds app-wide static references to the platform, analytics and ad helpers; each field stays
 * null until it is assigned.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using SeltaVex;
using PriveLio.Diagnostics;

namespace PriveLio
{
    public static class Context
    {
    #region BMPlatform
        public static PlatformContext BMPlatform;	public static UncleBillContext       UncleBill;
        public static FlurryHelper	  Flurry;		public static DWATTHelper			 DWATT;
        public static AdManager		  AdManager;    public static AppsFlyerManager       AppsFlyerHelper;
    #endregion
    }
}
