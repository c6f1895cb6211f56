/*
 * Drives the main menu scene. On entry it subscribes to wallet item changes, starts the main BGM
 * if it is not already playing, queues the notice and daily reward popups, and unlocks every
 * package through SyncPackage. Once the first package has at least ten cleared levels, it shows a
 * special-quest button. That quest's deadline is kept in PlayerPrefs as a yyyyMMddHHmmss string,
 * and a coroutine counts down to it each second. GetSpecialQuestIndex chooses special package 0 or
 * 1, stores the choice, and moves to 1 with a fresh seven-day deadline once package 0 is cleared
 * and seen, or has expired. OnLeaveScene removes the wallet subscription and stops the countdown,
 * undoing what OnEnterScene started.
 */
using PriveLio;
using PriveLio.Text;
using SeltaVex;
using System;
using System.Collections;
using UnityEngine;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {

    [SerializeField
    , IgnoreMecanim
    , SelectableObject]
    tk2dCamera cam;

    [SerializeField
    , SelectableObject]
    GameObject curtain;

    public GameObject logoRoot;
    public GameObject bottomRoot;
    public GameObject btnPlay;
    public GameObject btnSpecialQuest;
    public BoxCollider btnEdit;
    public tk2dTextMesh dataSelector;
    public tk2dTextMesh specialQuestTime;

    void Start() {
        // The edit button's collider is switched off at start, so it gets no taps from this
        // scene's own code.
        btnEdit.enabled = false;
    }

    void Update() {
    }

    /// <summary>
    /// Keeps the countdown coroutine that is running, so OnLeaveScene can stop it.
    /// CoSpecialQuestTimer replaces it when the timer restarts itself.
    /// </summary>
    IEnumerator specialQuestCoroutine = null;

    #region IGameScene 멤버

    public void DoDataExchange() {
    }

    public void OnEnterScene(object param) {

        // Removed again in OnLeaveScene. While the scene is active, every item change re-runs
        // SetUIAndData.
        Wallet.itemChangedCallback += OnChangedItem;

        if (!BMSoundHelper.IsPlaying(Director.mainBgmName)) {
            BMSoundHelper.PlayBGM(Director.mainBgmName);
        }

        // 공지 팝업 체크
        if (NoticePopupHandler.IsAvailableUpdatePopup()) {
            Scene.QueuePopup("NoticePopup");
        }

        ShowDailyReward();
        SetUIAndData();

        bool isShowSpecialQuestPopup = false;
        if (param != null) {
            // When param is given it must be a boxed bool. Any other type throws on this cast.
            isShowSpecialQuestPopup = (bool)param;
        }

        if (DataContainer<Data.Root>.Data.packages[0].ClearCount() >= 10) {
            // The missing key marks the first entry after the ten-clear threshold is reached. Only
            // that entry sets the initial seven-day deadline and bounces the button.
            if (!PlayerPrefs.HasKey("SpecialQuestAnimation")) {
                PlayerPrefs.SetInt("SpecialQuestAnimation", 1);
                // The string format must match the ParseExact pattern in GetEndDate.
                PlayerPrefs.SetString("SpecialQuestEndTime", DateTime.Now.AddDays(7).ToString("yyyyMMddHHmmss"));
                PlayerPrefs.Save();

                btnSpecialQuest.gameObject.Bounce();
            }

            // This runs before the expiry check because it may switch to package 1 and write a new
            // end time, which IsExpiredSpecialQuest then reads.
            int index = GetSpecialQuestIndex();

            if (IsExpiredSpecialQuest()) {
                btnSpecialQuest.SetActive(false);
            } else {
                specialQuestCoroutine = CoSpecialQuestTimer();
                StartCoroutine(specialQuestCoroutine);
                btnSpecialQuest.SetActive(true);
            }

            if (isShowSpecialQuestPopup && DataContainer<Data.Root>.Data.packages[0].ClearCount() >= 10) {
                Scene.QueuePopup("SpecialQuestPopup", index);
            }
        } else {
            btnSpecialQuest.SetActive(false);
        }
    }

    public void OnLeaveScene() {
        Wallet.itemChangedCallback -= OnChangedItem;

        if (specialQuestCoroutine != null) {
            StopCoroutine(specialQuestCoroutine);
            specialQuestCoroutine = null;
        }
    }

    void SetUIAndData() {
        SyncPackage();
    }

    void OnChangedItem(InventoryItem item, int count) {
        SetUIAndData();
    }

    void OnClickPlay() {
        
        BMSoundHelper.Play("se_btnclick");

        // coordinate setting finish
        BlocksCoordinate.coordinate = new BlockSquareCoordinate();

        // Only the first Play press on a first run goes straight into level 0 of package 0 in ART
        // mode. Every later press opens the mode selection scene.
        if(PriveLio.Platform.Info.isFirstRun && !PlayerPrefs.HasKey("BlockArt_FirstPlay")) {
            PlayerPrefs.SetInt("BlockArt_FirstPlay", 1);
            PlayerPrefs.Save();

            DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages[0];
            DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.packages[0].levels[0];

            Scene.ChangeTo("PlayScene", GAME_MODE.ART);
        }else {
            Scene.ChangeTo("ModeScene");
        }
    }

    void OnClickEdit() {
        
        BMSoundHelper.Play("se_btnclick");

        // coordinate setting finish
        BlocksCoordinate.coordinate = new BlockSquareCoordinate();

        Scene.ChangeTo("EditScene");
    }

    void OnClickSetting() {
        BMSoundHelper.Play("se_btnclick");
        Scene.QueuePopup("SettingPopup");
    }

    void OnClickStore() {
        BMSoundHelper.Play("se_btnclick");
        Scene.QueuePopup("StorePopup", null, OnCloseStorePopup);
    }

    void OnCloseStorePopup(object obj) {
        // NeedCoinsPopup is offered only when the store closed without a purchase and a rewarded
        // store ad is available.
        if (StorePopupHandler.buyItem == false && RewardVideoAds.IsAvailableStoreRewardAds()) {
            Scene.QueuePopup("NeedCoinsPopup");
        }
    }

    void SyncPackage() {
        Data.Root root = DataContainer<Data.Root>.Data;
        // Each package is unlocked and saved on every call. That happens on scene entry and on
        // each wallet item change.
        foreach(var package in root.packages) {
            package.record.isLocked = false;
            package.SaveContext();
        }
    }

    void ShowDailyReward() {
        if(!PlayerPrefs.HasKey("lastPlayed")) {
            return;
        }
        DailyReward.timeType = DailyReward.TIME_TYPE.DAY_1;
        DailyReward.isProgressive = true;
        DailyReward.isRepeatDailyReward = true;

        // The popup is queued only on a reward day, and only when GetRewardDay returns a value
        // from 0 through 7.
        if( DailyReward.IsRewardDay() && DailyReward.GetRewardDay() > -1 && DailyReward.GetRewardDay() < 8) {
            Scene.QueuePopup("DailyRewardPopup");
        }
    }

    //popup result callback

    void OnEscape() {
        Scene.ShowPopup("QuitPopup", "Do you really want to\nquit the game?", (result) => {
            if((bool)result == true) {
                NativeInterface.ApplicationQuit();
            }
        });
    }

    void OnClickDataSelector(tk2dUIItem item) {
        // The data set postfix cycles so that A becomes B, and B or any other value becomes A. The
        // choice is saved as "DataSet" and the data is reloaded before the label is updated.
        if(DataContainer<Data.Root>.GetPostfix() == "A") {
            DataContainer<Data.Root>.SetPostfix("B");
        }else if(DataContainer<Data.Root>.GetPostfix() == "B") {
            DataContainer<Data.Root>.SetPostfix("A");
        }else {
            DataContainer<Data.Root>.SetPostfix("A");
        }
        PlayerPrefs.SetString("DataSet", DataContainer<Data.Root>.GetPostfix());
        PlayerPrefs.Save();

        DataContainer<Data.Root>.Reload();
        dataSelector.text = string.Format("Data Set : {0}", DataContainer<Data.Root>.GetPostfix());
    }

    void OnClickSpecialPuzzle() {
        BMSoundHelper.Play("se_btnclick");
        BlocksCoordinate.coordinate = new BlockSquareCoordinate();

        int index = GetSpecialQuestIndex();
        // currentPackage is set before the popup is queued, so the popup works on the chosen
        // special package.
        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.specialPackages[index];

        Scene.QueuePopup("SpecialQuestPopup", index);
    }

    IEnumerator CoSpecialQuestTimer() {

        DateTime endDate = GetEndDate();
        // remain is computed before the loop, so a deadline already in the past skips the loop and
        // shows 00:00:00 at once.
        TimeSpan remain = endDate - DateTime.Now;

        // The loop runs until no time is left, whole days included.
        while (remain.TotalSeconds > 0) {
            remain = endDate - DateTime.Now;

            // Hours include whole days. For example, 1 day and 3 hours gives 27.
            int hours = remain.Days * 24 + remain.Hours;

            // Under two days the text is left-anchored as HH:MM:SS, so 1d 3h 5m 9s shows
            // "27:05:09". Otherwise it is centred as "D-n", so 5 days 2 hours shows "D-5".
            if (remain.Days < 2) {
                specialQuestTime.anchor = TextAnchor.MiddleLeft;
                specialQuestTime.transform.localPosition = new Vector3(-0.792f, 0f, -0.1f);
                specialQuestTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds);
            } else {
                specialQuestTime.anchor = TextAnchor.MiddleCenter;
                specialQuestTime.transform.localPosition = new Vector3(0.147f, 0f, -0.1f);
                specialQuestTime.text = string.Format("D-{0}", remain.Days);
            }

            yield return new WaitForSeconds(1);
        }

        specialQuestTime.text = string.Format("00:00:00");

        int index = GetSpecialQuestIndex();
        // After the deadline passes, GetSpecialQuestIndex may have moved to package 1 with a new
        // seven-day end time. In that case the timer restarts and stores the new coroutine, so
        // OnLeaveScene stops the one that is running.
        if (index == 1 && !IsExpiredSpecialQuest()) {
            specialQuestCoroutine = CoSpecialQuestTimer();
            StartCoroutine(specialQuestCoroutine);
        } else {
            btnSpecialQuest.gameObject.SetActive(false);
        }
    }

    DateTime GetEndDate() {
        // Without a stored key, the deadline is the current second with its fraction dropped,
        // which puts it at or just before now.
        string str = PlayerPrefs.GetString("SpecialQuestEndTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
        string timeFormat = "yyyyMMddHHmmss";

        // Passing a null provider makes ParseExact use the current culture.
        return DateTime.ParseExact(str, timeFormat, null);
    }

    void CheatClearLevel() {
        // Marks at most the first ten levels of package 0 as cleared and saves each one. That is
        // the count OnEnterScene checks before showing the special quest.
        for (int i = 0; i < DataContainer<Data.Root>.Data.packages[0].levels.Length; i++) {
            var level = DataContainer<Data.Root>.Data.packages[0].levels[i];
            level.record.isClear = true;
            level.SaveContext();
            if (i == 9) {
                break;
            }
        }
        Debug.Log("CheatClearLevel!!!");
    }

    int GetSpecialQuestIndex() {
        int index = 0;

        // On the first call, the index is 1 if now is after a fixed start date. Package 0 is still
        // skipped when it is fully cleared and its animation key exists, or when the quest has
        // expired. Note that && binds tighter than || here.
        if (!PlayerPrefs.HasKey("SpecialQuestPackageIndex")) {

            DateTime startDate = new DateTime(2018, 11, 16);
            int result = DateTime.Compare(startDate, DateTime.Now);

            if (result < 0) {
                index = 1;
            } else {
                index = 0;
            }

            if (index == 0) {
                if (IsClearSpecialQuest(index) && PlayerPrefs.HasKey("SawSpecialQuestAnimation" + index) || IsExpiredSpecialQuest()) {
                    index = 1;
                }
            }

            // The first call stores the index without writing a new end time.
            PlayerPrefs.SetInt("SpecialQuestPackageIndex", index);
            PlayerPrefs.Save();
        } else {
            index = PlayerPrefs.GetInt("SpecialQuestPackageIndex");
            // On later calls, a move from 0 to 1 writes a fresh seven-day end time and resets
            // "SpecialQuestPlay", so package 1 gets its own full countdown. A stored 1 is never
            // changed here.
            if (index == 0) {
                if (IsClearSpecialQuest(index) && PlayerPrefs.HasKey("SawSpecialQuestAnimation" + index) || IsExpiredSpecialQuest()) {
                    index = 1;

                    PlayerPrefs.SetString("SpecialQuestEndTime", DateTime.Now.AddDays(7).ToString("yyyyMMddHHmmss"));
                    PlayerPrefs.SetInt("SpecialQuestPackageIndex", index);
                    PlayerPrefs.SetInt("SpecialQuestPlay", 0);
                    PlayerPrefs.Save();
                }
            }
        }

        return index;
    }

    bool IsClearSpecialQuest(int index) {

        bool isClear = true;
        // The quest counts as cleared only if every level is cleared. A package with no levels
        // counts as cleared.
        for (int i = 0; i < DataContainer<Data.Root>.Data.specialPackages[index].levels.Length; i++) {
            Data.Level level = DataContainer<Data.Root>.Data.specialPackages[index].levels[i];
            if (level.record.isClear == false) {
                isClear = false;
                break;
            }
        }

        return isClear;
    }

    bool IsExpiredSpecialQuest() {
        DateTime endDate = GetEndDate();
        // The quest is expired only when the end time is strictly earlier than now.
        int result = DateTime.Compare(endDate, DateTime.Now);
        if (result < 0) {
            return true;
        }

        return false;
    }

    #endregion
}
