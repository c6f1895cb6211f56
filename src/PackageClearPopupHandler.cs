/*
 * Plays the package-clear celebration for the mode passed in as the parameter. OnEnterPopup hides
 * each animated piece at scale zero, disables the OK collider and starts two coroutines. One loops
 * firework sounds until OnLeavePopup stops it. The other pops the pieces in and, on the level's
 * first clear only, fills the reward gauge, grants the package coins and saves the reward flag,
 * then enables OK. Gauge sizes come from GetRewardLevel, which depends on gameMode being set
 * first.
 */
using PriveLio;
using SeltaVex;
using Data;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PackageClearPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public GameObject star;
    public GameObject ribbon;
    public GameObject btnRoot;
    public GameObject messageRoot;
    public GameObject rewardGauage;
    public tk2dTextMesh title;
    public tk2dTextMesh message2;
    public tk2dTextMesh rewardGaugeText;
    public tk2dSprite clearstarbg;
    public tk2dSprite clearstarbg2;
    public tk2dTiledSprite rewardGaugeSprite;
    public tk2dSprite rewardIcon;
    public TopOverlayHandler coinInfo;
    List<Package> packageList;
    /// <summary>
    /// Holds the firework enumerator so that OnLeavePopup can stop the same coroutine; without
    /// that, the sound loop never ends.
    /// </summary>
    IEnumerator fireworkSoundCoroutine;

    GAME_MODE gameMode;

    private void Start()
    {
        // Hides the OK button's background and text by zeroing their alpha; they fade in later in
        // coClearPopupAnimation.
        ClearAlphaColor();
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        this.gameMode = (GAME_MODE)param;

        fireworkSoundCoroutine = CoPlayFireworkSound();
        StartCoroutine(fireworkSoundCoroutine);

        this.star.SetActive(true);
        this.title.gameObject.transform.localScale = Vector3.zero;

        if (IsArtTitle())
        {
            this.title.text = DataContainer<Data.Root>.Data.currentLevel.artName;
        }
        else
        {
            this.title.text = "Complete!";
        }
        // OK stays unclickable until coClearPopupAnimation finishes.
        this.btnRoot.transform.Find("Ok").GetComponent<BoxCollider>().enabled = false;
        this.star.gameObject.transform.localScale = Vector3.zero;
        this.messageRoot.gameObject.transform.localScale = Vector3.zero;
        this.clearstarbg.gameObject.transform.localScale = Vector3.zero;
        this.clearstarbg2.gameObject.transform.localScale = Vector3.zero;

        this.message2.text = string.Format("^CFFED00FF\"{0}\" ^CFFFFFFFFPackage!", DataContainer<Data.Root>.Data.currentPackage.display);

        // The ribbon starts with zero width so that its tween to scale 2 widens it from nothing.
        this.ribbon.gameObject.transform.localScale = new Vector3(0.0f, 0.5f, 1.0f);

        StartCoroutine(coClearPopupAnimation());

        CommonAnimation.StartFadeInOutAnimation(this.clearstarbg, 1f);
        CommonAnimation.StartFadeInOutAnimation(this.clearstarbg2, 1.2f);

        int rewardLevel = GetRewardLevel();

        // The gauge starts one step short of full: a reward level of 20 gives width 256.5 and the
        // text 19/20, and 10 gives 243 and 9/10.
        float width = (270.0f / rewardLevel) * (rewardLevel - 1);
        this.rewardGaugeSprite.dimensions = new Vector2(width, 40.0f);
        this.rewardGaugeText.text = string.Format("{0}/{1}", rewardLevel - 1, rewardLevel);

    }

    public void OnLeavePopup()
    {
        // Besides the sound, this clears the alpha and stops the fades and the firework loop;
        // StopCoroutine needs the non-null enumerator from OnEnterPopup.
        BMSoundHelper.Play("pop_down");

        ClearAlphaColor();
        CommonAnimation.StopFadeInOutAnimation(this.clearstarbg);
        CommonAnimation.StopFadeInOutAnimation(this.clearstarbg2);

        StopCoroutine(fireworkSoundCoroutine);
        fireworkSoundCoroutine = null;
    }

    void OnClick_ok()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("PackageClearPopup", true);
    }

    /// <summary>
    /// Replay closes with the same true result as OK.
    /// </summary>
    void OnClickReplay()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("PackageClearPopup", true);
    }

    /// <summary>
    /// Timeline: the ribbon at 0.1 s, the star and title at 0.3 s, the backgrounds at 0.4 s, the
    /// message at 0.5 s, and the OK fade-in at 1.0 s, after an optional title shake for art levels.
    /// </summary>
    IEnumerator coClearPopupAnimation()
    {
        yield return new WaitForSeconds(0.1f);

        float animTime = 0.3f;
        HOTween.To(this.ribbon.transform, animTime, new TweenParms().Prop("localScale", new Vector3(2.0f, 2.0f, 1.0f)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.2f);

        BMSoundHelper.Play("package_clear");
        this.star.gameObject.Popup(0.5f);
        this.title.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.1f);

        this.clearstarbg.gameObject.Popup(0.5f);
        this.clearstarbg2.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.1f);

        this.messageRoot.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.3f);

        if (IsArtTitle())
        {
            this.title.gameObject.ShakeRot(1f, 10f);
        }

        yield return new WaitForSeconds(0.2f);

        tk2dSlicedSprite okBg = btnRoot.transform.Find("Ok/Bg").GetComponent<tk2dSlicedSprite>();
        HOTween.To(okBg, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.Linear));
        tk2dTextMesh okText = btnRoot.transform.Find("Ok/Text").GetComponent<tk2dTextMesh>();
        HOTween.To(okText, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.Linear));

        // The reward is granted once per level. isReward is set and saved right after the coins,
        // so a later clear skips this block.
        if (DataContainer<Data.Root>.Data.currentLevel.record.isReward == false)
        {
            this.rewardGauage.gameObject.SetActive(true);

            int rewardLevel = GetRewardLevel();

            // Width equals the full 270, and the text becomes, for example, 20/20.
            float width = (270.0f / rewardLevel) * (rewardLevel);
            HOTween.To(this.rewardGaugeSprite, 0.5f, new TweenParms().Prop("dimensions", new Vector2(width, 40)).Ease(EaseType.Linear));
            this.rewardGaugeText.text = string.Format("{0}/{1}", rewardLevel, rewardLevel);
            BMSoundHelper.Play("reward_get");
            PriveLio.Wallet.Gain("coin", DataContainer<Data.Root>.Data.currentPackage.rewardCoin, "clear_reward");

            DataContainer<Data.Root>.Data.currentLevel.record.isReward = true;
            DataContainer<Data.Root>.Data.currentLevel.SaveContext();

            yield return new WaitForSeconds(0.5f);

            this.rewardIcon.gameObject.ShakeRot(1f, 7f);

            yield return new WaitForSeconds(0.4f);

            // The icon shows the coin only while the coin animation launches from its position,
            // then reverts to the gift 0.1 s later.
            this.rewardIcon.spriteName = "img_coin01";
            this.coinInfo.coin.GainAnimation(Scene.PopupCamera.WorldToScreenPoint(this.rewardIcon.transform.position), 1f, true, () =>
            {
            });

            yield return new WaitForSeconds(0.1f);

            this.rewardGauage.gameObject.SetActive(false);
            this.rewardIcon.spriteName = "icon_gift";
        }

        yield return new WaitForSeconds(0.3f);
        // OK becomes clickable 0.3 s after the last step.
        this.btnRoot.transform.Find("Ok").GetComponent<BoxCollider>().enabled = true;
    }

    void OnEscape()
    {
        Scene.ClosePopup("PackageClearPopup", true);
    }

    /// <summary>
    /// Each second plays one of the two sounds at random; the integer Random.Range excludes its
    /// upper bound, so the index is 0 or 1.
    /// </summary>
    IEnumerator CoPlayFireworkSound()
    {
        string[] soundNames = new string[2] { "firework1", "firework2" };
        while (true)
        {
            int rnd = UnityEngine.Random.Range(0, 2);
            BMSoundHelper.Play(soundNames[rnd]);
            yield return new WaitForSeconds(1);
        }
    }

    void ClearAlphaColor()
    {
        tk2dSlicedSprite okBg = btnRoot.transform.Find("Ok/Bg").GetComponent<tk2dSlicedSprite>();
        okBg.color = new Color(1f, 1f, 1f, 0f);
        tk2dTextMesh okText = btnRoot.transform.Find("Ok/Text").GetComponent<tk2dTextMesh>();
        okText.color = new Color(1f, 1f, 1f, 0f);
    }

    bool IsArtTitle()
    {
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.Data.currentLevel.artName))
        {
            return true;
        }
        return false;
    }

    int GetRestLevel()
    {
        // Example: level num 18 with a reward level of 20 gives (18 + 1) % 20 = 19.
        int clearLevel = DataContainer<Data.Root>.Data.currentLevel.num + 1;
        int rewardLevel = GetRewardLevel();
        int restLevel = 0;
        restLevel = clearLevel % rewardLevel;
        return restLevel;
    }

    /// <summary>
    /// Novice Classic packages reward every 10 levels and everything else every 20. gameMode is
    /// read from the field, so this is only correct after OnEnterPopup has set it.
    /// </summary>
    int GetRewardLevel()
    {
        if (gameMode == GAME_MODE.CLASSIC && DataContainer<Data.Root>.Data.currentPackage.name == "Classic_novice")
        {
            return 10;
        }

        return 20;
    }
}
