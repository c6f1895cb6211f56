/*
 * Settings popup for notifications, sound effects and music. On each open, SetSettingPopup paints
 * every button from the stored values. Each toggle flips the stored setting and then repaints its
 * button. The notification flag lives in PlayerPrefs and also registers or unregisters the daily
 * alarm.
 */
using SeltaVex;
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public tk2dSprite bgmIcon;
    public tk2dSlicedSprite bgmBg;
    public tk2dSprite sfxIcon;
    public tk2dSlicedSprite sfxBg;
    public tk2dSprite notiIcon;
    public tk2dSlicedSprite notiBg;

    /// <summary>
    /// Stored as an int under BAP_NOTIFICATION that defaults to 1, so a missing key reads as
    /// enabled and any nonzero value reads as true. The setter saves PlayerPrefs immediately.
    /// </summary>
    public static bool EnableNotification
    {
        get
        {
            int value = PlayerPrefs.GetInt("BAP_NOTIFICATION", 1);
            return (value == 0) ? false : true;
        }
        set
        {
            int enableInt = (value == false) ? 0 : 1;
            PlayerPrefs.SetInt("BAP_NOTIFICATION", enableInt);
            PlayerPrefs.Save();
        }
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        SetSettingPopup();
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
    }

    void OnClickSupport()
    {
        BMSoundHelper.Play("se_btnclick");
        SeltaVex.Share.SendFeedback();
    }

    void OnClickNotification()
    {
        BMSoundHelper.Play("se_btnclick");

        // The stored value is flipped first, so the branch below acts on the new setting.
        EnableNotification = !EnableNotification;

        if (EnableNotification == true)
        {
            BAPAlarm.RegisterDailyAlarm();
        }
        else
        {
            BAPAlarm.UnregisterAll();
        }

        SetNotification(EnableNotification);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("SettingPopup");
    }

    void OnClickSFX()
    {
        // The flag flips before the click sound here, unlike BGM, so the click plays under the new
        // effects setting.
        BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
        BMSoundHelper.Play("se_btnclick");

        SetSFX(BMSoundHelper.EnableSFX);
    }

    void OnClickBGM()
    {
        BMSoundHelper.Play("se_btnclick");
        // The click plays first, and then music is toggled.
        BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;

        SetBGM(BMSoundHelper.EnableBGM);
    }

    void OnEscape()
    {
        Scene.ClosePopup("SettingPopup");
    }

    void SetSettingPopup()
    {
        // Syncs all three buttons with their current stored values each time the popup opens.
        SetNotification(EnableNotification);
        SetSFX(BMSoundHelper.EnableSFX);
        SetBGM(BMSoundHelper.EnableBGM);
    }

    void SetNotification(bool isActive)
    {
        if (isActive == true)
        {
            notiIcon.SetSprite("icon_noti_on");
            notiBg.SetSprite("btn_green_m");
        }
        else
        {
            notiIcon.SetSprite("icon_noti_off");
            notiBg.SetSprite("btn_gray_m");
        }
    }

    void SetSFX(bool isActive)
    {
        if (isActive == true)
        {
            sfxIcon.SetSprite("icon_sfx_on");
            sfxBg.SetSprite("btn_green_m");
        }
        else
        {
            sfxIcon.SetSprite("icon_sfx_off");
            sfxBg.SetSprite("btn_gray_m");
        }
    }

    /// <summary>
    /// When on, this picks the play-scene or main track from the current scene name and starts it
    /// only if it is not already playing, so an open popup does not restart the music. The off
    /// branch here only swaps the sprites.
    /// </summary>
    void SetBGM(bool isActive)
    {
        if (isActive == true)
        {
            bgmIcon.SetSprite("icon_bgm_on");
            bgmBg.SetSprite("btn_green_m");
            string bgmName = string.Empty;
            if (Scene.CurrentScene().name == "PlayScene")
            {
                bgmName = Director.playBgmName;
            }
            else
            {
                bgmName = Director.mainBgmName;
            }

            if (!BMSoundHelper.IsPlaying(bgmName))
            {
                BMSoundHelper.PlayBGM(bgmName);
            }
        }
        else
        {
            bgmIcon.SetSprite("icon_bgm_off");
            bgmBg.SetSprite("btn_gray_m");
        }
    }
}
