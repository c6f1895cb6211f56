/*
 * Rate prompt; Rate opens the store, saves a flag and closes with true, and the other exits close
 * with false.
 */
using SeltaVex;
using PriveLio;
using PriveLio.Store;
using UnityEngine;

public class RateUsPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
    }

    void OnClickRate()
    {
        BMSoundHelper.Play("se_btnclick");
        UncleBill.OpenStore(null, true);
        // The RateUs key is stored and saved at once, after the store is opened and before the
        // popup closes.
        PlayerPrefs.SetInt("RateUs", 1);
        PlayerPrefs.Save();
        Scene.ClosePopup("RateUsPopup", true);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("RateUsPopup", false);
    }

    void OnEscape()
    {
        Scene.ClosePopup("RateUsPopup", false);
    }
}
