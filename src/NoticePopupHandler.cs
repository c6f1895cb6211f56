using SeltaVex;
using UnityEngine;
using PriveLio;

/// <summary>
/// Update notice. It records the current build version as seen when shown.
/// </summary>
public class NoticePopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public tk2dTextMesh version;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        this.version.text = string.Format("v{0}", PriveLio.NativeInterface.GetBundleVersion());
        SetUpdatePopupVersion();
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("NoticePopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("NoticePopup");
    }
    private static void SetUpdatePopupVersion()
    {
        PlayerPrefs.SetInt("SavedNoticePopupVersion", GetVersionNumber());
    }
    /// <summary>
    /// Joins the dotted version parts three decimal digits each, e.g. "1.2.3" gives 1002003 and
    /// "1.10.0" 1010000. A part that is not a number throws.
    /// </summary>
    public static int GetVersionNumber()
    {
        int versionNum = 0;
        string[] parts = PriveLio.NativeInterface.GetBundleVersion().Split('.');
        if (parts != null)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                versionNum += System.Convert.ToInt32(parts[i]) * (int)Mathf.Pow(1000, (parts.Length - i - 1));
            }
        }
        return versionNum;
    }
    public static bool IsAvailableUpdatePopup()
    {
        // 첫 설치할때는 처리할 필요 없으니까 마지막 플래이 날짜가 없으면 처리를 안한다.
        if (!PlayerPrefs.HasKey("lastPlayed") && !PlayerPrefs.HasKey("SavedNoticePopupVersion"))
        {
            SetUpdatePopupVersion();
            return false;
        }

        int savedVersion = PlayerPrefs.GetInt("SavedNoticePopupVersion", 0);
        int buildVersion = GetVersionNumber();
        if (buildVersion > savedVersion)
        {
            // 서비스 배포후 패키지 받은 유저한테 팝업이 뜨지 않기 위해..
            if (savedVersion == 0 && PlayerPrefs.HasKey("lastPlayed"))
                SetUpdatePopupVersion();
            return true;
        }
        return false;
    }
}
