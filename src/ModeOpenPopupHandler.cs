/*
 * Shows the unlock popup for the game mode passed in as the popup parameter. OnEnterPopup sets the
 * icon, texts and layout for that mode, then SetRootData records that the unlock was seen and
 * saves it. For every mode except SPECIAL_QUEST, CoStartUnlock runs a timed animation and blocks
 * the close handlers through isAnimating. For SPECIAL_QUEST the lock visuals are hidden and the
 * looping button pulse starts at once. The pulse tween is kept in seq so that it can be killed
 * before a restart, on OK, and on leaving.
 */
using System.Collections;
using PriveLio;
using SeltaVex;
using Holoville.HOTween;
using UnityEngine;

public class ModeOpenPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public Animator contentAnimator;
    public tk2dTextMesh desc2;
    public tk2dTextMesh title;
    public tk2dSprite icon;
    public tk2dSlicedSprite bg;
    public GameObject blackCurtain;
    public GameObject shine;
    public GameObject playNowButton;
    public GameObject desc1;
    public Animator animator;
    /// <summary>
    /// True only between the start and end of the content animation in CoStartUnlock; OnClickOK,
    /// OnClickClose and OnEscape return early while it is set.
    /// </summary>
    private bool isAnimating;
    private Sequence seq;

    /// <summary>
    /// Scale factor applied to the background, curtain and shine only when the mode is SPIN, where
    /// those pieces are also rotated 45 degrees.
    /// </summary>
    private float spinScale = 0.75f;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        // The parameter must be a boxed GAME_MODE; any other type throws an InvalidCastException
        // here.
        GAME_MODE gameMode = (GAME_MODE)param;

        icon.spriteName = GetModeIconName(gameMode);

        if (gameMode == GAME_MODE.SPECIAL_QUEST)
        {
            title.text = "Quest Unlock!";
            desc1.SetActive(false);
            // The format string has no placeholder, so gameMode is ignored and the quest text is
            // fixed.
            desc2.text = string.Format("Now you can play\n^CFFED00FF\"SPECIAL QUEST\"", gameMode);
            desc2.scale = new Vector3(0.9f, 0.9f, 0.9f);
            desc2.transform.localPosition = new Vector3(0, -0.57f, -1);

            icon.scale = new Vector3(1.5f, 1.5f, 1.5f);

        }
        else
        {
            title.text = "Mode Unlock!";
            desc1.SetActive(true);
            // The placeholder takes the enum member name, so ART gives the text ART Mode.
            desc2.text = string.Format("Now you can play ^CFFED00FF\"{0} Mode\"", gameMode);
            desc2.scale = new Vector3(0.73f, 0.73f, 0.73f);
            desc2.transform.localPosition = new Vector3(0, -1.22f, -1);

            icon.scale = new Vector3(1.95f, 1.95f, 1.95f);
        }

        // The seen flag is saved before any animation starts, so it stays set even if the popup
        // closes early.
        SetRootData(gameMode);

        if (gameMode == GAME_MODE.SPIN)
        {
            // SPIN tilts these pieces 45 degrees and scales them by spinScale; the curtain's base
            // scale of 11.29843 becomes about 8.474.
            bg.transform.localEulerAngles = new Vector3(0, 0, 45);
            bg.transform.localScale = Vector3.one * spinScale;

            blackCurtain.transform.localEulerAngles = new Vector3(0, 0, 45);
            blackCurtain.transform.localScale = Vector3.one * 11.29843f * spinScale;

            shine.transform.localEulerAngles = new Vector3(0, 0, 45);
            shine.transform.localScale = Vector3.one * spinScale;
        }
        else
        {
            // Rotation and scale are reset explicitly for the other modes, so a setup left over
            // from SPIN on the same object does not carry over.
            bg.transform.localEulerAngles = new Vector3(0, 0, 0);
            bg.transform.localScale = Vector3.one;

            blackCurtain.transform.localEulerAngles = new Vector3(0, 0, 0);
            blackCurtain.transform.localScale = Vector3.one * 11.29843f;

            shine.transform.localEulerAngles = new Vector3(0, 0, 0);
            shine.transform.localScale = Vector3.one;
        }

        if (gameMode != GAME_MODE.SPECIAL_QUEST)
        {
            animator.enabled = true;
            // Each child is found by name; if one is missing, Find returns null and accessing
            // gameObject throws.
            animator.transform.Find("BlackCurtain").gameObject.SetActive(true);
            animator.transform.Find("Bg").gameObject.SetActive(true);
            animator.transform.Find("Lock").gameObject.SetActive(true);
            StartCoroutine(CoStartUnlock());
        }
        else
        {
            // Quest unlocks skip the animator and lock visuals, so the unlock sound and the pulse
            // start immediately.
            animator.enabled = false;
            animator.transform.Find("BlackCurtain").gameObject.SetActive(false);
            animator.transform.Find("Bg").gameObject.SetActive(false);
            animator.transform.Find("Lock").gameObject.SetActive(false);
            BMSoundHelper.Play("mode_unlock");

            StartJellyAnimation();
        }
    }


    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
        StopJellyAnimation();
    }




    /// <summary>
    /// Only OK stops the pulse itself and closes with true; Close and Escape close with false, and
    /// Escape plays no click sound.
    /// </summary>
    void OnClickOK()
    {
        if (this.isAnimating)
        {
            return;
        }

        BMSoundHelper.Play("se_btnclick");
        StopJellyAnimation();
        Scene.ClosePopup("ModeOpenPopup", true);
    }

    void OnClickClose()
    {
        if (this.isAnimating)
        {
            return;
        }

        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("ModeOpenPopup", false);
    }

    void OnEscape()
    {
        if (this.isAnimating)
        {
            return;
        }

        Scene.ClosePopup("ModeOpenPopup", false);
    }

    /// <summary>
    /// Timeline: wait 0.7 s, start the play state, block input, play the unlock sound at 1.7 s,
    /// unblock at 2.8 s, then start the pulse.
    /// </summary>
    IEnumerator CoStartUnlock()
    {
        yield return new WaitForSeconds(0.7f);

        this.contentAnimator.Play("play");

        this.isAnimating = true;
        yield return new WaitForSeconds(1);
        BMSoundHelper.Play("mode_unlock");
        yield return new WaitForSeconds(1.1f);
        this.isAnimating = false;

        this.StartJellyAnimation();
    }

    /// <summary>
    /// Any mode not listed falls back to the lock sprite.
    /// </summary>
    string GetModeIconName(GAME_MODE gameMode)
    {
        string spriteName = string.Empty;
        switch (gameMode)
        {
            case GAME_MODE.CLASSIC:
                spriteName = "mode_classic";
                break;
            case GAME_MODE.ART:
                spriteName = "mode_art";
                break;
            case GAME_MODE.SPIN:
                spriteName = "mode_spin";
                break;
            case GAME_MODE.MIRROR:
                spriteName = "mode_mirror";
                break;
            case GAME_MODE.SPECIAL_QUEST:
                spriteName = "icn_quest2";
                break;
            default:
                spriteName = "icon_lock02";
                break;
        }
        return spriteName;
    }

    void SetRootData(GAME_MODE gameMode)
    {
        switch (gameMode)
        {
            // CLASSIC sets no flag, but the options are still saved below.
            case GAME_MODE.CLASSIC: break;
            case GAME_MODE.ART: DataContainer<Data.Root>.Data.options.record.sawPixelArtModeUnlockAni = true; break;
            case GAME_MODE.SPIN: DataContainer<Data.Root>.Data.options.record.sawSpinModeUnlockAni = true; break;
            case GAME_MODE.MIRROR: DataContainer<Data.Root>.Data.options.record.sawMirrorModeUnlockAni = true; break;
            case GAME_MODE.SPECIAL_QUEST: DataContainer<Data.Root>.Data.options.record.sawSpecialQuestUnlockAni = true; break;
        }
        DataContainer<Data.Root>.Data.options.SaveContext();
    }

    /// <summary>
    /// Killing any existing sequence first keeps loops from stacking. Loops(-1) repeats forever;
    /// each 1.5 s cycle scales the button from 1 to 1.05 and back, both legs linear.
    /// </summary>
    public void StartJellyAnimation()
    {
        StopJellyAnimation();

        var halfDuration = 0.75f;

        seq = new Sequence(new SequenceParms().IntId(playNowButton.transform.GetInstanceID()).Loops(-1));
        seq.Append(HOTween.To(playNowButton.transform, halfDuration, new TweenParms().Prop("localScale", Vector3.one * 1.05f).Ease(EaseType.Linear)));
        seq.Append(HOTween.To(playNowButton.transform, halfDuration, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear)));

        seq.Play();
    }

    /// <summary>
    /// Called on leave, on OK, and before each new pulse starts.
    /// </summary>
    public void StopJellyAnimation()
    {
        if (seq != null)
            seq.Kill();
    }
}
