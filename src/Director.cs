/*
 * Sets the app up at launch. Awake initialises the platform and Facebook, and runs ads unless
 * UncleBill.IsRich is true; if it is, Awake hides the banner. Start clears the daily alarms, shows
 * the terms to Korean-language users who have not agreed, switches to MainScene, initialises daily
 * rewards, logs the load time, subscribes to wallet changes and adds an unhandled-exception
 * handler. Pausing or quitting schedules the daily alarms again.
 */
using UnityEngine;
using System;
using Data;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;
using Facebook.Unity;

public class Director : MonoBehaviour
{
	[HideInInspector]
	public static string mainBgmName = "main_bgm";
	[HideInInspector]
	public static string playBgmName = "play_bgm";
	
	public GameObject topOverlay;
	
	private bool sendTokenToAppsFlyer;
	public static Banner adMobBanner;
	public string dataPostfix;	// 전역 데이터 파일의 후위 문자열(상용화시 값(:) 제거)
	public int levelClearCount;
	public static bool isShowReviewPopup;
	public static int specialQuestClearCount;
	[HideInInspector]
	public static string bgmPostfix;
	private static int screenshot;
	private static InitDelegate afp;
	
	#region MonoBehaviours
	void Awake()
	{
        PriveLio.Platform.Init();

        //FB init
        if(FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(() =>
            {
                // Once Facebook SDK is initialized, activate the app.
                FB.ActivateApp();
            });
        }

        if (UncleBill.IsRich == false)
        {
            AdManager.Run(AdEntry.ENTRY_3);

            if (Context.BMPlatform.isFirstRun)
            {
                AdManager.SkipInterstitial(120);
            }
        }
        else
        {
            if (BannerAnchor.BannerActive)
                BannerAnchor.BannerActive = false;
        }
	}
	
	void Update()
    {
	}
	
	void Start()
	{
        #region 데일리 알람 스케줄링
        // Clears alarms that were scheduled the last time the app paused or quit.
        BAPAlarm.UnregisterDailyAlarm();
        #endregion

        if (UnityEngine.Application.systemLanguage == SystemLanguage.Korean && BMTerms.IsTermsAgree() == false)
        {
            BMTerms.ShowTerms();
        }

		Handheld.StopActivityIndicator();
		Input.multiTouchEnabled = false;
        Scene.EnableAndroidEscapeEvent = true;
        Scene.ChangeTo("MainScene", false);
        DailyReward.Init();

        DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "OUT");
		
		//Wallet 상점 데이터 아이템 변경시 
		Wallet.itemChangedCallback += OnChangedItem;
		
        //에러 핸들러
        RegisterExceptionHandler();
	}
	
	private void SetLevelNumber()
	{
	    foreach (Package package in DataContainer<Root>.Data.packages)
		{
			for (int i = 0; i < package.levels.Length; ++i)
			{
				package.levels[i].num = i;
			}
		}
	}

	/// <summary>
	/// Runs on every wallet item change and rechecks the purchase state. When UncleBill.IsRich is
	/// true it stops ads and hides the banner; otherwise it shows the banner again.
	/// </summary>
	private void OnChangedItem(InventoryItem item, int count)
	{
		if (UncleBill.IsRich)
		{
			AdManager.Stop();
            if (BannerAnchor.BannerActive) 
                BannerAnchor.BannerActive = false;
		}
		else
		{
            if (BannerAnchor.BannerActive == false) 
                BannerAnchor.BannerActive = true;
		}
	}

	/// <summary>
	/// Only pausing (paused == true) schedules alarms; resuming leaves them in place.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
        if (paused)
    	{
            BAPAlarm.RegisterDailyAlarm();
        }
	}
	
	void OnApplicationQuit()
	{
        BAPAlarm.RegisterDailyAlarm();
	}

    public void RegisterExceptionHandler()
    {
        AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionEventHandler;
    }

    public void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs args)
    {
		object obj = args.ExceptionObject;
		Type type = obj.GetType();
			
		string message = string.Empty;

		if (string.IsNullOrEmpty(message))
        {
            return;
        }

        PriveLio.Diagnostics.Debugger.LogError(message);
    }

	#endregion
	
	public void TopOverlayEnable(bool isEnable)
	{
		topOverlay.SetActive(isEnable);
	}
}
