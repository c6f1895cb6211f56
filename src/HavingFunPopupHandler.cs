using SeltaVex;
using UnityEngine;

/// <summary>
/// Asks whether the player is enjoying the game. Yes closes with true (the rating popup follows),
/// no and close with false (the feedback popup follows).
/// </summary>
public class HavingFunPopupHandler : MonoBehaviour, IPopupWnd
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

    void OnClickYes()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("HavingFunPopup", true);
    }

    void OnClickNo()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("HavingFunPopup", false);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("HavingFunPopup", false);
    }

    // The caller casts the result to bool, so every way out closes with one.
    void OnEscape()
    {
        Scene.ClosePopup("HavingFunPopup", false);
    }
}
