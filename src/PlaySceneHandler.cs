/*
 * Runs the puzzle play screen. On entering, it starts the background music, sets the title, lays
 * out the board around the banner and loads the current level into the puzzle controller, saving
 * quick-resume data as it goes. While enabled it listens to the controller's clear and move
 * events. A clear records progress and unlocks the next level. After the clear animation it queues
 * a chain of popups, and how they close decides whether the next level loads in place or the scene
 * changes. Hints cost coins or a rewarded video, and a static flag pairs the analytics stage start
 * and end events across levels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Mathf = UnityEngine.Mathf;
using PriveLio.Diagnostics;
using SeltaVex;
using Holoville.HOTween;
using System.IO;

/// <summary>
/// The mode passed to OnEnterScene drives board width, analytics naming, popup choice and where
/// navigation goes afterwards.
/// </summary>
public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField]
    private tk2dCamera cam;
    [SerializeField]
    private GameObject curtain;
    public tk2dTextMesh title;
    public GameObject topDown;
    public GameObject bottom;
    public GameObject bottomUp;
    public GameObject bottomDown;
    public GameObject btnBottom;

    public PuzzleCtrl puzzleCtrl;
    public GameObject hintPosition;
    public GameObject freeHintButton;
    private Tweener bounceAnimation;

    public TopOverlayHandler coinInfo;



    private bool isVideoAdsQuit = false;
    private float time = 0;

    public GameObject tutorial;

    /// <summary>
    /// Static, so it outlives this instance and scene changes. A stage event left open is closed by
    /// the next DwattStart.
    /// </summary>
    private static bool isProgressLevel = false;

    private GAME_MODE gameMode;

    /// <summary>
    /// Counts replay presses since the level loaded. LoadLevel zeroes it and OnClickReply wraps it
    /// back to 0 on the second press, so it only holds 0 or 1.
    /// </summary>
    private int resetCount = 0;

	void Update()
	{
	}

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means events arrive only while the
        // object is active, and re-enabling never adds a second handler.
        this.puzzleCtrl.onPuzzleClear += this.OnClear;
        this.puzzleCtrl.onMouseCount += this.OnMouseCount;
    }

    void OnDisable()
    {
        this.puzzleCtrl.onPuzzleClear -= this.OnClear;
        this.puzzleCtrl.onMouseCount -= this.OnMouseCount;
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
        // The parameter must be a boxed GAME_MODE. Anything else throws here, before music or
        // loading starts.
        gameMode = (GAME_MODE)param;

        // Starts the track only when it is not already playing, so re-entering while it plays does
        // not restart it.
        if (!BMSoundHelper.IsPlaying(Director.playBgmName))
        {
            BMSoundHelper.PlayBGM(Director.playBgmName, 0, true, true);
        }

        // Level numbers are zero-based in data, so num 0 shows as "Level - 1".
        this.title.text = string.Format("Level - {0}", DataContainer<Data.Root>.Data.currentLevel.num + 1);

        LoadLevel();

        // Runs after LoadLevel so the free-hint button reflects the level that was just loaded.
        CheckRewardAds();
    }

    public void OnLeaveScene()
    {
        DataContainer<Data.Root>.Data.userdata.SaveContext();

        this.puzzleCtrl.RemoveBoard();
    }

    /// <summary>
    /// Anchors the bottom buttons to the banner and the top band to the top position, then centres
    /// the puzzle between them. It then copies the level size into the shared coordinate.
    /// SetBoardSize must come last because it reads both the new positions and that size.
    /// </summary>
    void InitMapInfo()
    {
        float currentBannerHeight = BlockBannerAnchor.GetBannerPositionY();
        this.btnBottom.transform.localPosition = new Vector3(this.btnBottom.transform.localPosition.x, currentBannerHeight, this.btnBottom.transform.localPosition.z);
        
        // Adds bottomDown's parent offset to its own local y, so bottom lines up with it one level
        // higher in the hierarchy.
        this.bottom.transform.localPosition = new Vector3(this.bottom.transform.localPosition.x, this.bottomDown.transform.parent.localPosition.y + this.bottomDown.transform.localPosition.y, this.bottom.transform.localPosition.z);
        this.topDown.transform.localPosition = new Vector3(this.topDown.transform.localPosition.x, BlockBannerAnchor.GetTopPositionY(), this.topDown.transform.localPosition.z);

        // Midpoint of the top band and the bottomUp marker. For example, a top of 4 and a bottomUp
        // total of -2 put the puzzle at y 1.
        float posY = (this.topDown.transform.localPosition.y + this.bottomUp.transform.parent.localPosition.y + this.bottomUp.transform.localPosition.y) / 2;
        this.puzzleCtrl.transform.localPosition = new Vector3(puzzleCtrl.transform.localPosition.x, posY, this.puzzleCtrl.transform.localPosition.z);


        BlocksCoordinate.coordinate.coordinate.width = DataContainer<Data.Root>.Data.currentLevel.width;
        BlocksCoordinate.coordinate.coordinate.height = DataContainer<Data.Root>.Data.currentLevel.height;

        SetBoardSize();
    }

    /// <summary>
    /// Cell size is the world distance between topDown and bottomUp, divided by the default
    /// coordinate height and then by a margin ratio. Only the ratio shrinks cells for bigger
    /// levels. Example: distance 8, default height 10, mirror width 6 (counted as 12, over 11)
    /// gives 8 / 10 / 1.35 ≈ 0.59. A classic 5x10 level falls in the 9–11 band and gets 1.15.
    /// </summary>
    void SetBoardSize()
    {
        float boardHeight = this.topDown.transform.position.y - this.bottomUp.transform.position.y;
        int widthScale = 1;
        if (this.gameMode == GAME_MODE.MIRROR)
        {
            widthScale = 2;
        }
        float boardMarginRatio = 1;
        // Mirror mode doubles the width before it is compared. This branch takes everything over
        // 11, so the else-if range checks only ever see values up to 11.
        if(BlocksCoordinate.coordinate.coordinate.width * widthScale > 11 || BlocksCoordinate.coordinate.coordinate.height > 11)
        {
            boardMarginRatio = 1.35f;
        }
        else if((BlocksCoordinate.coordinate.coordinate.width * widthScale > 9 && BlocksCoordinate.coordinate.coordinate.width * widthScale <= 11) 
                || (BlocksCoordinate.coordinate.coordinate.height > 9 && BlocksCoordinate.coordinate.coordinate.height <= 11))
        {
            boardMarginRatio = 1.15f;
        }

        BlocksCoordinate.coordinate.coordinate.size = boardHeight / BlocksCoordinate.coordinate.defaultCoordinate.height / boardMarginRatio;
    }

    /// <summary>
    /// Runs on scene entry, and again when OnCloseClearPopup or CoCaptureScreen advance to the next
    /// level in place. Layout comes before loading so the board uses the new cell size. DwattStart
    /// closes any open stage before opening one.
    /// </summary>
    void LoadLevel()
    {
        this.resetCount = 0;

        InitMapInfo();


        DwattStart();


        // The third argument is the level's cleared flag read from its saved record.
        this.puzzleCtrl.LoadLevel(DataContainer<Data.Root>.Data.currentLevel, false, DataContainer<Data.Root>.Data.currentLevel.record.isClear, false);

        // Points quick-resume at this level. OnClear blanks these values once a package is
        // finished.
        DataContainer<Data.Root>.Data.options.record.quickPackageName = DataContainer<Data.Root>.Data.currentPackage.name;
        DataContainer<Data.Root>.Data.options.record.quickLevelIndex = DataContainer<Data.Root>.Data.currentLevel.num;
        DataContainer<Data.Root>.Data.options.SaveContext();

        DataContainer<Data.Root>.Data.userdata.SaveContext();

        if (this.gameMode == GAME_MODE.MIRROR)
        {
            this.puzzleCtrl.ShowMirrorBlockShine();
        }

        // Called last because the tutorial uses a hint and reads block positions from the board
        // that was just loaded.
        this.ShowTutorial();
    }

    void OnClickReply()
    {
        BMSoundHelper.Play("se_btnclick");
        this.puzzleCtrl.UseReply();
        resetCount++;
        if(resetCount == 2)
        {
            resetCount = 0;
        }
    }

    void OnClickSetting()
    {
        BMSoundHelper.Play("se_btnclick");
        this.ShowSettingPopup();
    }

    /// <summary>
    /// A hint costs 20 coins, and the coins are taken only when UseHint returns true, so a failed
    /// hint is free. With fewer than 20 coins the store popup is queued, and its close handler may
    /// offer a coin popup.
    /// </summary>
    void OnClickHint()
    {
        if (Wallet.GetItemCount("coin") >= 20)
        {
            BMSoundHelper.Play("se_hintin");
            bool res = this.puzzleCtrl.UseHint();
            if (res == true)
            {
                Wallet.Use("coin", 20, null);
                Wallet.Save();
                this.coinInfo.coin.UpdateCoin(false);
            }
        }
        else
        {
            BMSoundHelper.Play("se_btnclick");
            Scene.QueuePopup("StorePopup", null, OnCloseStorePopup);
        }
    }

    /// <summary>
    /// Locks the scene while the video plays. The callback always unlocks and hides the button,
    /// whether or not the video succeeded, then rechecks availability one second later.
    /// </summary>
    void OnClickFreeHint()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.Lock();

        Platform.SetRecoverPoint("videoad");
        AdManager.ShowVideo("HintRewardAds", (success) => {
            if (success)
            {
                // Only a completed video adds to the hint reward view count.
                RewardVideoAds.SetHintRewardAdsViewCount(RewardVideoAds.GetHintRewardAdsViewCount() + 1);

                this.puzzleCtrl.UseHint();
            }
            else
            {
            }
            Scene.Unlock();
            this.freeHintButton.SetActive(false);

            // Invoke finds the method by its name string, so renaming CheckRewardAds breaks this
            // call without a compile error.
            Invoke("CheckRewardAds", 1);
        }, 0);
    }

    /// <summary>
    /// The free-hint button appears from the tenth level on, and only when a hint reward ad is
    /// available. For example, num 8 gives 9, which is below 10, so the button is hidden.
    /// </summary>
    void CheckRewardAds()
    {
        if (DataContainer<Data.Root>.Data.currentLevel.num + 1 >= 10 && RewardVideoAds.IsAvailableHintRewardAds())
        {
            this.freeHintButton.SetActive(true);
        }
        else
        {
            this.freeHintButton.SetActive(false);
        }
    }

    void OnCloseStorePopup(object obj)
    {
        // If the store closed without a purchase and a store reward ad is available,
        // NeedCoinsPopup is shown at once rather than queued.
        if(StorePopupHandler.buyItem == false && RewardVideoAds.IsAvailableStoreRewardAds())
        {
            Scene.ShowPopup("NeedCoinsPopup", null, null);
        }
    }

    void OnClickLevelClear()
    {
        BMSoundHelper.Play("se_btnclick");
    }

    void OnClickPackageClear()
    {
        BMSoundHelper.Play("se_btnclick");
    }

    /// <summary>
    /// Handles the controller's clear event. It marks the level cleared and unlocks the next one.
    /// On the last level it also clears the package, except in special quest mode. It then stores
    /// the page, shows the curtain and starts the popup sequence.
    /// </summary>
    void OnClear(int moveCount)
    {
        Debugger.Assert(moveCount >= 0, "PlaySceneHandler moveCount >= 0");
		
        if (this.tutorial.activeSelf)
        {
            this.HideTutorial();
        }
		
		bool isFirstClear = false;
		bool isPackageClear = false;
		// Has to be read before the next line overwrites the flag, or every clear would look like
		// a repeat.
		isFirstClear = !DataContainer<Data.Root>.Data.currentLevel.record.isClear;
        DataContainer<Data.Root>.Data.currentLevel.record.isClear = true;

        // With 30 levels, num 28 unlocks index 29. Num 29 has no next level to unlock.
        if (DataContainer<Data.Root>.Data.currentLevel.num + 1 < DataContainer<Data.Root>.Data.currentPackage.levels.Length)
        {
            DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1].record.locked = false;
            DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1].SaveContext();
        }
		
        DataContainer<Data.Root>.Data.currentLevel.SaveContext();
		
		
		// Special quest clears never complete a package or reset quick-resume.
		if (gameMode != GAME_MODE.SPECIAL_QUEST && DataContainer<Data.Root>.Data.currentLevel.num + 1 >= DataContainer<Data.Root>.Data.currentPackage.levels.Length)
		{
			DataContainer<Data.Root>.Data.currentPackage.record.isClear = true;
			DataContainer<Data.Root>.Data.currentPackage.SaveContext();
			DataContainer<Data.Root>.Data.options.record.quickPackageName = string.Empty;
			DataContainer<Data.Root>.Data.options.record.quickLevelIndex = 0;
			DataContainer<Data.Root>.Data.options.SaveContext();
			
			isPackageClear = true;
		}

        // The page is based on the next level, or on this one if it is the last. It uses integer
        // division: with group 20, num 18 gives levelNum 19 and page (19 + 1) / 20 = 1.
        int levelNum = DataContainer<Data.Root>.Data.currentLevel.num + 1;
        if (levelNum >= DataContainer<Data.Root>.Data.currentPackage.levels.Length)
        {
            levelNum = DataContainer<Data.Root>.Data.currentLevel.num;
        }
        DataContainer<Data.Root>.Data.currentPackage.record.page = (levelNum + 1) / LevelSceneHandler.group;
        DataContainer<Data.Root>.Data.currentPackage.SaveContext();

        this.curtain.SetActive(true);
        StartCoroutine(this.coClearPopupOpen(isFirstClear, isPackageClear));
    }

    /// <summary>
    /// Hides the bottom buttons and waits for the clear animation to finish. It then queues the
    /// package-clear or normal clear popup. Both callbacks restore the buttons, end the analytics
    /// stage as a success and pass through ShowHavingFunPopup before going on.
    /// </summary>
    IEnumerator coClearPopupOpen(bool isFirstClear, bool isPackageClear)
    {
        this.btnBottom.SetActive(false);
        float duration = this.puzzleCtrl.ClearAnimation();
        yield return new WaitForSeconds(duration);


        if (isPackageClear)
        {
            Scene.QueuePopup("PackageClearPopup", this.gameMode, (isOk) =>
            {
                this.DwattEnd(true);
                this.btnBottom.SetActive(true);

                this.ShowHavingFunPopup(() =>{
                    // The review popup flag is set only for users who have not reviewed yet. The
                    // move to PackageScene happens either way.
                    if (!DataContainer<Data.Root>.Data.userdata.record.isReviewed)
                    {
                        Director.isShowReviewPopup = true;
                    }

                    Scene.ChangeTo("PackageScene", this.gameMode);
                });
            });
        }
        else
        {
            if (this.gameMode == GAME_MODE.SPECIAL_QUEST)
            {
                // The special quest play count is kept in PlayerPrefs. SetQuestPlayCount stamps
                // the time when the count reaches 1.
                int playCount = PlayerPrefs.GetInt("SpecialQuestPlay", 0);
                this.SetQuestPlayCount(playCount + 1);
            }

            Scene.QueuePopup("ClearPopup", new object[] { this.gameMode, isFirstClear }, (isOk) =>
            {
                this.btnBottom.SetActive(true);
                this.DwattEnd(true);
                this.ShowHavingFunPopup(() =>
                {
                    // A null or false result skips OnCloseClearPopup, so no navigation happens
                    // from here.
                    if (isOk != null && (bool)isOk == true)
                    {
                        this.OnCloseClearPopup();
                    }
                });
            });
        }
    }

    /// <summary>
    /// Shows the rating prompt only if neither the RateUs nor the SendFeedback key exists, and the
    /// 1-based level is 30 or a multiple of 50. Levels 30, 50 and 100 prompt, but 60 does not.
    /// Otherwise the callback runs at once; a null callback is allowed.
    /// </summary>
    void ShowHavingFunPopup(Action callback)
    {
        if (PlayerPrefs.HasKey("RateUs") == false && PlayerPrefs.HasKey("SendFeedback") == false)
        {
            if (DataContainer<Data.Root>.Data.currentLevel.num + 1 == 30 || (DataContainer<Data.Root>.Data.currentLevel.num + 1) % 50 == 0)
            {
                Scene.QueuePopup("HavingFunPopup", null, (result) => {
                    // The popup result is cast to bool, so a null or non-bool result throws.
                    RateCallback(callback, (bool)result);
                });
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
        }
        else
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        }
    }

    /// <summary>
    /// A true result leads to the rate popup, a false one to the feedback popup. Either way the
    /// continuation runs once that popup closes.
    /// </summary>
    void RateCallback(Action callback, bool result)
    {
        if (result)
        {
            Scene.QueuePopup("RateUsPopup", null, (result2) =>
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }
        else
        {
            Scene.QueuePopup("GiveUsFeedbackPopup", null, (result2) =>
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }
    }

    /// <summary>
    /// Acts on the message the clear popup left in a static field, and ignores any message it does
    /// not recognise. By this point the clear callback has already called DwattEnd(true) and
    /// cleared the flag, so the DwattEnd(false) calls below send nothing.
    /// </summary>
    void OnCloseClearPopup()
    {
        if (ClearPopupHandler.closeMessage == "Next")
        {
            // Last level check: with 30 levels, num 29 returns to the level list instead of
            // advancing.
            if (DataContainer<Data.Root>.Data.currentLevel.num >= DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1)
            {
                this.DwattEnd(false);

                Scene.ChangeTo("LevelScene", this.gameMode);
            }
            else
            {
                DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1];

                this.title.text = string.Format("Level - {0}", DataContainer<Data.Root>.Data.currentLevel.num + 1);
                // Commit pushes the changed text to the text mesh immediately.
                this.title.Commit();

                this.LoadLevel();
            }
        }
        else if (ClearPopupHandler.closeMessage == "Level")
        {
            this.DwattEnd(false);

            Scene.ChangeTo("LevelScene", this.gameMode);
        }
        else if (ClearPopupHandler.closeMessage == "PixelArt")
        {
            this.DwattEnd(false);

            Scene.ChangeTo("ModeScene", null);
        }
        else if (ClearPopupHandler.closeMessage == "Main")
        {
            this.DwattEnd(false);

            Scene.ChangeTo("MainScene", true);
        }
    }

    void OnMouseCount(int moveCount)
    {
        Debugger.Assert(moveCount >= 0, "PlaySceneHandler moveCount >= 0");
		
        if (moveCount != 0 && moveCount % (DataContainer<Data.Root>.Data.currentLevel.blockcount * 4) == 0)
        {
        }
    }

    void HintTongTong()
    {
        BMSoundHelper.Play("hint_notice");
        this.hintPosition.gameObject.Bounce(1.0f, 1, 1.2f, null);
    }

    void OnApplicationPause(bool pause)
    {
    }


    /// <summary>
    /// Asks for confirmation, and only a true result leaves. Special quest passes true to MainScene
    /// and other modes pass false. A null result throws on the cast.
    /// </summary>
    void OnEscape()
    {
        Scene.ShowPopup("QuitPopup", "Wait, don't leave!\nYou can fit more blocks!", (result) => {
            if ((bool)result == true)
            {
                if (gameMode == GAME_MODE.SPECIAL_QUEST)
                {
                    Scene.ChangeTo("MainScene", true);
                }
                else
                {
                    Scene.ChangeTo("MainScene", false);
                }
            }
        });
    }

    /// <summary>
    /// Special quest goes back to the main scene. Other modes go to the level list with the mode
    /// passed along.
    /// </summary>
    void OnClickBack()
    {
        BMSoundHelper.Play("se_btnclick");

		if (gameMode == GAME_MODE.SPECIAL_QUEST)
		{
			Scene.ChangeTo("MainScene", true);
		}
		else
		{
			Scene.ChangeTo("LevelScene", gameMode);
		}
    }

    void ShowSettingPopup()
    {
        Scene.QueuePopup("SettingPopup");
    }

    /// <summary>
    /// Ends any stage still open as a failure first, so every start has a matching end. The event
    /// name is mode, display and 1-based level, for example CLASSIC, Easy and num 4 give
    /// "CLASSIC_Easy_5".
    /// </summary>
    void DwattStart()
    {
        if (isProgressLevel)
        {
            DwattEnd(false);
        }

        string mode = string.Format("{0}_{1}", this.gameMode, DataContainer<Data.Root>.Data.currentPackage.display);

        DWATTHelper.startStageEvent(mode + "_" + (DataContainer<Data.Root>.Data.currentLevel.num + 1));
        isProgressLevel = true;
    }

    /// <summary>
    /// Does nothing unless a stage is open. Success reports 0 and failure reports -1. Clearing the
    /// flag means repeated calls send only one end event.
    /// </summary>
    void DwattEnd(bool isSuccess)
    {
        if (isProgressLevel)
        {
            if (isSuccess)
            {
                DWATTHelper.endStageEvent(true, 0);
            }
            else
            {
                DWATTHelper.endStageEvent(false, -1);
            }
            isProgressLevel = false;
        }
    }

    /// <summary>
    /// Returns false for a level already rewarded. Otherwise every 20th level qualifies, or every
    /// 10th in the Classic_novice package in classic mode; num 9 there gives 10 % 10 = 0, so true.
    /// </summary>
    bool IsRewardLevel()
    {
        int levelCount = 20;
        {
            if(DataContainer<Data.Root>.Data.currentLevel.record.isReward == true)
            {
                return false;
            }

            if(this.gameMode == GAME_MODE.CLASSIC && DataContainer<Data.Root>.Data.currentPackage.name == "Classic_novice")
            {
                levelCount = 10;
            }
            if ((DataContainer<Data.Root>.Data.currentLevel.num + 1) % levelCount == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps levels 10, 20 and 40 to ART, SPIN and MIRROR. Any other number returns CLASSIC.
    /// </summary>
    GAME_MODE GetUnlockGameMode(int levelNum)
    {
        if (levelNum == 10)
        {
            return GAME_MODE.ART;
        }
        else if (levelNum == 20)
        {
            return GAME_MODE.SPIN;
        }
        else if (levelNum == 40)
        {
            return GAME_MODE.MIRROR;
        }

        return GAME_MODE.CLASSIC;
    }

    /// <summary>
    /// True only when the given mode's unlock animation has not been seen. CLASSIC and any other
    /// mode return false.
    /// </summary>
    bool IsShowModeOpenPopup(GAME_MODE unlockGameMode)
    {
        if (unlockGameMode == GAME_MODE.ART && !DataContainer<Data.Root>.Data.options.record.sawPixelArtModeUnlockAni)
        {
            return true;
        }
        else if (unlockGameMode == GAME_MODE.SPIN && !DataContainer<Data.Root>.Data.options.record.sawSpinModeUnlockAni)
        {
            return true;
        }
        else if (unlockGameMode == GAME_MODE.MIRROR && !DataContainer<Data.Root>.Data.options.record.sawMirrorModeUnlockAni)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns 1 only for level 1 of a package named novice_art, compared after lower-casing; every
    /// other case returns 0.
    /// </summary>
    int GetTutorialLevelId(int levelNum)
    {
        int id = 0;
        string packageName = DataContainer<Data.Root>.Data.currentPackage.name.ToLower();
        if (levelNum == 1 && packageName == "novice_art")
        {
            id = 1;
        }

        return id;
    }

    /// <summary>
    /// Shows the tutorial once per device, guarded by its PlayerPrefs key. It uses a hint and loops
    /// a hand from block 1 toward a fixed point. If not shown, the tutorial object is hidden.
    /// </summary>
    void ShowTutorial()
    {
        int tutorialId = this.GetTutorialLevelId(DataContainer<Data.Root>.Data.currentLevel.num + 1);

        if (tutorialId == 1 && !PlayerPrefs.HasKey("CoPlayTutorial_1"))
        {
            this.tutorial.SetActive(true);
            this.tutorial.transform.Find("Message").GetComponent<tk2dTextMesh>().text = "Move the block\nand make the Art!";

            this.puzzleCtrl.UseHint();
            GameObject block = this.puzzleCtrl.GetBlockPosition(1);
            GameObject blockHint = this.puzzleCtrl.GetBlockHintPosition(1);
            Transform hand = this.tutorial.transform.Find("HandIcon");
            Vector3 blockSize = this.puzzleCtrl.GetBound(block.GetComponent<BoxRootWidgetHandler>()).extents;
            Vector3 blockHintSize = this.puzzleCtrl.GetBound(blockHint.GetComponent<BoxRootWidgetHandler>()).extents;
            // Offsets the block's position by its bound extents. Its z is then set to the z of p2,
            // so the tween moves only in x and y.
            Vector3 p1 = block.transform.position + blockSize;
            Vector3 p2 = new Vector3(0.86f, 3.82f, -30f);
            p1.z = -30;
            hand.position = p1;
            // Loops(-1) repeats the tween forever, until StopHandAnimation kills the tweens on the
            // hand.
            Holoville.HOTween.HOTween.To(
                hand,
                2,
                new Holoville.HOTween.TweenParms()
                .Prop("position", p2)
                .Ease(Holoville.HOTween.EaseType.Linear)
                .Loops(-1)
                );
            PlayerPrefs.SetInt("CoPlayTutorial_1", 1);
            PlayerPrefs.Save();
            return;
        }
        this.tutorial.SetActive(false);
    }

    /// <summary>
    /// Does nothing when the tutorial is inactive. Otherwise it stops the looping hand tween and
    /// hides the hand.
    /// </summary>
    public void StopHandAnimation()
    {
        if (this.tutorial.activeSelf)
        {
            Transform hand = this.tutorial.transform.Find("HandIcon");
            HOTween.Kill(hand.transform);
            hand.gameObject.SetActive(false);
        }
    }

    void HideTutorial()
    {
        this.tutorial.SetActive(false);
    }

    void AutoCaptureScreenPerPackage()
    {
        StartCoroutine(CoCaptureScreen());
    }

    /// <summary>
    /// Runs one pass per level in the package, capturing the screen and waiting a frame before
    /// advancing. Starting at num 0 of 3 levels, it captures levels 0, 1 and 2 once each. Starting
    /// later, the remaining passes capture the last level again under new file names.
    /// </summary>
    IEnumerator CoCaptureScreen()
    {
        for (int i = 0; i < DataContainer<Data.Root>.Data.currentPackage.levels.Length; i++)
        {
            CaptureScreen();

            yield return null;

            if (DataContainer<Data.Root>.Data.currentLevel.num + 1 < DataContainer<Data.Root>.Data.currentPackage.levels.Length)
            {
                DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1];

                this.title.text = string.Format("Level - {0}", DataContainer<Data.Root>.Data.currentLevel.num + 1);

                this.LoadLevel();
            }
        }
    }

    /// <summary>
    /// The next screenshot index. It is static, so numbering carries across instances within a run.
    /// </summary>
    static int screenshot = 0;
    void CaptureScreen()
    {
        if (!Directory.Exists(Application.dataPath + "/../ScreenShot"))
        {
            Directory.CreateDirectory(Application.dataPath + "/../ScreenShot");
        }
        string fileName = Application.dataPath + "/../ScreenShot/screenshot_" + screenshot + ".png";

        // Skips indices whose files already exist, so nothing is overwritten: if 0 to 2 exist,
        // this writes 3.
        while (File.Exists(fileName))
        {
            ++screenshot;
            fileName = Application.dataPath + "/../ScreenShot/screenshot_" + screenshot + ".png";
        }

        Application.CaptureScreenshot(fileName);
        screenshot++;
        Debug.Log("ScreenShot Success!! " + fileName);
    }

    /// <summary>
    /// Stores the count and saves it each time. Only a count of 1 also stamps the current local
    /// time as a formatted string.
    /// </summary>
    public void SetQuestPlayCount(int count)
    {
        if(count == 1)
        {
            PlayerPrefs.SetString("SpecialQuestPlayTime", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        }

        PlayerPrefs.SetInt("SpecialQuestPlay", count);
        PlayerPrefs.Save();
    }
}
