using System.Collections.Generic;
using SeltaVex;
using UnityEngine;
using PriveLio;

/// <summary>
/// The seven-day reward list. Collect pays today's coins; Double pays twice them after a rewarded
/// video. The coins fly to the counter and the popup closes with true.
/// </summary>
public class DailyRewardPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public GameObject contents;
    public GameObject btnCollect;
    public GameObject btnDouble;
    public TopOverlayHandler coinInfo;

    private List<DailyRewardItem> items = new List<DailyRewardItem>();
    private int today;
    private bool collecting;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        // 0 when no reward is due: no row is today's and nothing can be collected.
        this.today = DailyReward.IsRewardDay() ? DailyReward.GetRewardDay() : 0;
        this.collecting = false;

        for (int day = 1; day <= 7; day++)
        {
            DailyRewardItem item = BMPool.GetItem<DailyRewardItem>("DailyRewardItem", this.contents.transform);
            item.transform.localPosition = new Vector3(0, 4.2f - (day - 1) * 1.4f, 0);
            item.InitDay(day, day == this.today);
            this.items.Add(item);
        }

        this.btnCollect.SetActive(this.today > 0);
        this.btnDouble.SetActive(this.today > 0 && RewardVideoAds.IsAvailableRewardVideoAds());
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            BMPool.Abandon(this.items[i].gameObject);
        }
        this.items.Clear();
    }

    void OnClickCollect()
    {
        BMSoundHelper.Play("se_btnclick");
        Collect(false);
    }

    void OnClickDouble()
    {
        BMSoundHelper.Play("se_btnclick");
        if (this.collecting)
            return;

        // The screen stays locked until the video reports; a failed video gives nothing and
        // Collect stays possible.
        Scene.Lock();
        Platform.SetRecoverPoint("videoad");
        AdManager.ShowVideo("DailyRewardAds", (success) =>
        {
            Scene.Unlock();
            if (success)
                Collect(true);
        }, 0);
    }

    void Collect(bool isDouble)
    {
        if (this.collecting || this.today == 0)
            return;

        this.collecting = true;
        this.btnCollect.SetActive(false);
        this.btnDouble.SetActive(false);

        BMSoundHelper.Play("reward_get");
        this.items[this.today - 1].GainReward(isDouble, OnGainReward);
    }

    void OnGainReward(Vector3 iconPos)
    {
        this.coinInfo.coin.GainAnimation(Scene.PopupCamera.WorldToScreenPoint(iconPos), 1f, true, () =>
        {
            Scene.ClosePopup("DailyRewardPopup", true);
        });
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        if (!this.collecting)
            Scene.ClosePopup("DailyRewardPopup", false);
    }

    void OnEscape()
    {
        if (!this.collecting)
            Scene.ClosePopup("DailyRewardPopup", false);
    }
}
