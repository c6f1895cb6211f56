/*
 * Offers coins for watching a video ad when the player is short of coins. While the popup is open,
 * the coin overlay's plus button is disabled. A Watch click locks the scene and closes the popup
 * through OnFinishCoinAnimation, whichever way the ad ends.
 */
using SeltaVex;
using UnityEngine;
using PriveLio;

public class NeedCoinsPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public TopOverlayHandler coinInfo;
    public Transform coinIconPos;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        this.coinInfo.coin.DisablePlusButton();
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
        this.coinInfo.coin.EnablePlusButton();
    }

    void OnClickWatch(tk2dUIItem item)
    {
        BMSoundHelper.Play("se_btnclick");

        // The scene stays locked until OnFinishCoinAnimation unlocks it, which happens after the
        // coin animation on success or straight away on failure.
        Scene.Lock();
        Platform.SetRecoverPoint("videoad");

        AdManager.ShowVideo("NeedCoinsPopupRewardAds", new System.Action<bool>(
            success =>
            {
                if (success)
                {
                    // A successful view grants 10 coins and adds one to the store reward view
                    // count.
                    Wallet.Gain("coin", 10, "StoreRewardAds");
                    this.coinInfo.coin.GainAnimation(Scene.PopupCamera.WorldToScreenPoint(coinIconPos.position), 1f, true, OnFinishCoinAnimation);
                    RewardVideoAds.SetStoreRewardAdsViewCount(RewardVideoAds.GetStoreRewardAdsViewCount() + 1);
                }
                else
                {
                    OnFinishCoinAnimation();
                }
            }));
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("NeedCoinsPopup", false);
    }

    void OnEscape()
    {
        Scene.ClosePopup("NeedCoinsPopup", false);
    }

    void OnFinishCoinAnimation()
    {
        Scene.Unlock();
        Scene.ClosePopup("NeedCoinsPopup", true);
    }
}
