/*
 * Builds the mode selection list. On entry it plays the main BGM if needed and takes one pooled
 * ModeItem for each GAME_MODE value except ART. It may also start an endless scale pulse on the
 * second item. On leave it kills the pulse and returns all items to the pool.
 */
using System;
using System.Collections.Generic;
using PriveLio.Text;
using PriveLio;
using SeltaVex;
using Holoville.HOTween;

using UnityEngine;

/// <summary>
/// Game Scene 의 Director에게 위임된 Scene을 제어하는 Handler Class입니다.
/// </summary>
public class ModeSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {

    [SerializeField, IgnoreMecanim, SelectableObject]
    tk2dCamera cam;

    [SerializeField
            , SelectableObject]
    GameObject curtain;

    public tk2dUIScrollableArea scroll;
    public GameObject contents;

    bool isAnimate;
    Sequence seq;
    /// <summary>
    /// Holds the items currently taken from the pool. ClearModeItems returns them and empties the
    /// list.
    /// </summary>
    List<ModeItem> modeItems = new List<ModeItem>();

    #region Unity가 지원하는 Component 오버라이드 Method

    void Start() {
        
    }

    #endregion

    #region IGameScene 멤버

    public void DoDataExchange() {

    }

    public void OnEnterScene(object param) {
        if (!BMSoundHelper.IsPlaying(Director.mainBgmName)) {
            BMSoundHelper.PlayBGM(Director.mainBgmName);
        }

        MakeModeItems();
        if (IsShowArtModeAnimation()) {
            StartJellyAnimation();
        }
    }

    public void OnLeaveScene() {
        StopJellyAnimation();
        ClearModeItems();
    }

    #endregion

    void ClearModeItems() {
        for (int i = 0; i < modeItems.Count; i++) {
            BMPool.Abandon(modeItems[i].gameObject);
        }
        modeItems.Clear();
    }

    void MakeModeItems() {
        float startY = 6.88f;
        float gap = 3.25f;
        
        for (int i = 0; i < Enum.GetNames(typeof(GAME_MODE)).Length; i++) {
            if (i == (int)GAME_MODE.ART) {
                continue;
            }
            var item = BMPool.GetItem<ModeItem>("ModeItem", contents.transform);
            // Y uses the enum index i rather than the number of items placed, so the skipped ART
            // value leaves its slot empty. For example, i = 2 sits at 6.88 - 6.5 = 0.38.
            item.transform.localPosition = new Vector3(0, startY - i * gap, 0);
            item.SetData((GAME_MODE)i);
            modeItems.Add(item);
        }

        // The scroll length counts only the items actually placed, at one gap each.
        scroll.ContentLength = gap * modeItems.Count;
    }

    void OnClickBack() {
        BMSoundHelper.Play("se_btnclick");
        Scene.ChangeTo("MainScene", false);
    }

    void OnEscape() {
        Scene.ChangeTo("MainScene", false);
    }

    public void StartJellyAnimation() {
        // Killing any earlier sequence first stops two loops from scaling the same transform.
        StopJellyAnimation();

        // Loops(-1) repeats forever. Each cycle takes 0.75 s to grow to 1.05 and 0.75 s to return
        // to 1.
        seq = new Sequence(new SequenceParms()
         .IntId(modeItems[1].transform.GetInstanceID())
         .Loops(-1)
     );
        seq.Append(HOTween.To(modeItems[1].transform, 0.75f, new TweenParms().Prop("localScale", Vector3.one * 1.05f).Ease(EaseType.Linear)));
        seq.Append(HOTween.To(modeItems[1].transform, 0.75f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear)));
        seq.Play();
    }

    public void StopJellyAnimation() {
        if (seq != null) {
            seq.Kill();
        }
    }

    bool IsShowArtModeAnimation() {

        // The pulse plays once. It needs ten clears in package 0 and the unlock animation already
        // seen. The key is then set, though it is not saved here.
        if (DataContainer<Data.Root>.Data.packages[0].ClearCount() >= 10 &&
            DataContainer<Data.Root>.Data.options.record.sawPixelArtModeUnlockAni == true &&
            !PlayerPrefs.HasKey("ArtModeJellyAnimation")) {
            PlayerPrefs.SetInt("ArtModeJellyAnimation", 1);
            return true;
        }

        return false;
    }
}
