/*
 * Lists the packages for the GAME_MODE passed on scene entry. Each package whose mode string maps
 * to that mode gets a pooled PackageItem, stacked downward. Its ClearCount is added to the star
 * label. A coming-soon marker is placed one step below the last item. Leaving the scene returns
 * the items to the pool, and RefreshPackageScene rebuilds them from the current data.
 */
using System.Collections.Generic;
using PriveLio;
using PriveLio.Text;
using SeltaVex;
using UnityEngine;

/// <summary>
/// Game Scene 의 Director에게 위임된 Scene을 제어하는 Handler Class입니다.
/// </summary>
public class PackageSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {

    [SerializeField, IgnoreMecanim, SelectableObject]
    tk2dCamera cam;

    [SerializeField
            , SelectableObject]
    GameObject curtain;
    
    public tk2dUIScrollableArea scroll;
    public GameObject comingSoon;
    public GameObject contents;
    public tk2dTextMesh starCountText;

    bool isAnimate;
    
    GAME_MODE gameMode;
    List<PackageItem> packageItems = new List<PackageItem>();

    #region Unity가 지원하는 Component 오버라이드 Method

    void Update() {

    }

    void Start() {
        
    }

    #endregion

    #region IGameScene 멤버

    public void DoDataExchange() {

    }

    public void OnEnterScene(object param) {
        // param must be a boxed GAME_MODE, or this cast throws.
        gameMode = (GAME_MODE)param;
        MakePackageItems();
    }

    public void OnLeaveScene() {
        ClearPackageItems();
    }

    #endregion

    void MakePackageItems() {
        float startY = 6.83f;
        float gap = 3.1f;
        float overlap = 2.0f;

        int packageCount = 0;
        int totalStarCount = 0;

        Vector3 lastPackagePos = Vector3.zero;

        for (int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; i++) {
            var package = DataContainer<Data.Root>.Data.packages[i];
            if (ConvertStringToGameMode(package.GetGameMode()) == gameMode) {
                var item = BMPool.GetItem<PackageItem>("PackageItem", contents.transform);
                // Using packageCount instead of i stacks matching packages with no gaps. The third
                // match sits at 6.83 - 6.2 = 0.63.
                item.transform.localPosition = new Vector3(0, startY - (packageCount * gap), 0);
                item.SetData(gameMode, DataContainer<Data.Root>.Data.packages[i]);
                packageItems.Add(item);

                

                lastPackagePos = item.transform.localPosition;
                ++packageCount;

                totalStarCount += package.ClearCount();
            }
        }

        SetStarText(totalStarCount);

        // With no matches, comingSoon keeps whatever position it already had.
        if (packageCount > 0) {
            Vector3 pos = lastPackagePos;
            pos.y -= gap;
            comingSoon.transform.localPosition = pos;
        }
        
        // One extra gap covers the coming-soon marker, plus the overlap. For example, 3 packages
        // give 3.1 * 4 + 2 = 14.4.
        scroll.ContentLength = gap * (packageCount + 1) + overlap;
    }

    GAME_MODE ConvertStringToGameMode(string modeName) {
        // Any other mode string, including an unknown one, maps to CLASSIC.
        if (modeName == "PIXEL_ART") {
            return GAME_MODE.ART;
        } else if (modeName == "SPIN") {
            return GAME_MODE.SPIN;
        } else if (modeName == "MIRROR") {
            return GAME_MODE.MIRROR;
        }

        return GAME_MODE.CLASSIC;
    }

    void OnClickBack() {
        BMSoundHelper.Play("se_btnclick");
        Scene.ChangeTo("ModeScene");
    }

    void OnEscape() {
        Scene.ChangeTo("ModeScene");
    }

    void ClearPackageItems() {
        for (int i = 0; i < packageItems.Count; i++) {
            BMPool.Abandon(packageItems[i].gameObject);
        }
        packageItems.Clear();
    }

    public void RefreshPackageScene() {
        ClearPackageItems();
        MakePackageItems();
    }
    
    void SetStarText(int starCount) {
        // "n0" adds culture-dependent group separators and no decimals. In an English culture
        // 12345 becomes "12,345".
        starCountText.text = string.Format("{0:n0}", starCount);

        // The scale shrinks with the formatted length: 0.8 up to five characters, 0.7 at six, and
        // "1,234,567" (nine characters) gives 0.38.
        if (starCountText.text.Length <= 5) {
            starCountText.scale = Vector3.one * 0.8f;
        } else if (starCountText.text.Length == 6) {
            starCountText.scale = Vector3.one * 0.7f;
        } else {
            // Seven characters give 0.58, and each further one 0.1 less.
            starCountText.scale = Vector3.one * (0.58f - ((starCountText.text.Length - 7) * 0.1f)); 
        }
    }

    /// <summary>
    /// Marks every level of every package as cleared and saves each one.
    /// </summary>
    void ClearAllLevels() {
        Debug.Log("ClearAllLevels!!!!!");
        for (int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; i++) {
            for(int j = 0; j < DataContainer<Data.Root>.Data.packages[i].levels.Length; j++) {
                var level = DataContainer<Data.Root>.Data.packages[i].levels[j];
                level.record.isClear = true;
                level.SaveContext();
            }
        }
    }
}
