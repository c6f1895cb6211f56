/*
 * Confirmation popup that shows the caller's message and closes with true only from Quit; Keep,
 * Close and Escape give false.
 */
using SeltaVex;
using UnityEngine;

public class QuitPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public tk2dTextMesh desc;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        // The parameter must be a string or null; any other type throws an InvalidCastException.
        this.desc.text = (string)param;
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
    }

    void OnClickKeep()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("QuitPopup", false);
    }

    void OnClickQuit()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("QuitPopup", true);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("QuitPopup", false);
    }

    void OnEscape()
    {
        Scene.ClosePopup("QuitPopup", false);
    }
}
