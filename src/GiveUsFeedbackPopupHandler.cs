using SeltaVex;
using UnityEngine;

/// <summary>
/// Asks for feedback. Send opens the feedback mail and stores "SendFeedback", which keeps the
/// rating prompt from coming back.
/// </summary>
public class GiveUsFeedbackPopupHandler : MonoBehaviour, IPopupWnd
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

    void OnClickSend()
    {
        BMSoundHelper.Play("se_btnclick");
        SeltaVex.Share.SendFeedback();
        PlayerPrefs.SetInt("SendFeedback", 1);
        PlayerPrefs.Save();
        Scene.ClosePopup("GiveUsFeedbackPopup", true);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("GiveUsFeedbackPopup", false);
    }

    void OnEscape()
    {
        Scene.ClosePopup("GiveUsFeedbackPopup", false);
    }
}
