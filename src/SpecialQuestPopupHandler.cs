using System.Collections;
using System.Collections.Generic;
using SeltaVex;
using UnityEngine;
using PriveLio;

/// <summary>
/// The special quest: one SpecialQuestItem tile a level of special package 0 or 1 (the param, an
/// int). Tiles cleared since the last visit play their unlock effect, one after another. Once every
/// tile is cleared and has played it, "SawSpecialQuestAnimation"+index is stored, and the main menu
/// then moves on to the second quest (MainSceneHandler.GetSpecialQuestIndex).
/// </summary>
public class SpecialQuestPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public tk2dTextMesh title;
    public GameObject contents;

    private List<SpecialQuestItem> items = new List<SpecialQuestItem>();
    private int index;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        this.index = (int)param;
        Data.Package package = DataContainer<Data.Root>.Data.specialPackages[this.index];
        // A tile's level is played in this package, also when the popup was queued on entering
        // the main menu.
        DataContainer<Data.Root>.Data.currentPackage = package;
        this.title.text = package.display;

        // Three tiles a row.
        for (int i = 0; i < package.levels.Length; i++)
        {
            SpecialQuestItem item = BMPool.GetItem<SpecialQuestItem>("SpecialQuestItem", this.contents.transform);
            item.transform.localPosition = new Vector3((i % 3 - 1) * 2.8f, 3.0f - (i / 3) * 2.8f, 0);
            item.effect.SetActive(false);
            item.InitItem(package.levels[i], string.Format("quest{0}_{1:D2}", this.index + 1, i + 1));
            this.items.Add(item);
        }

        StartCoroutine(CoUnlockEffects(package));
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            BMPool.Abandon(this.items[i].gameObject);
        }
        this.items.Clear();
    }

    IEnumerator CoUnlockEffects(Data.Package package)
    {
        bool allSeen = true;

        for (int i = 0; i < package.levels.Length; i++)
        {
            Data.Level level = package.levels[i];
            if (level.record.isClear && !level.record.isUnlockAnimation)
            {
                bool done = false;
                BMSoundHelper.Play("package_unlock");
                this.items[i].StartEffect(() => done = true);
                while (!done)
                    yield return null;
            }

            if (!level.record.isClear || !level.record.isUnlockAnimation)
                allSeen = false;
        }

        if (allSeen && !PlayerPrefs.HasKey("SawSpecialQuestAnimation" + this.index))
        {
            PlayerPrefs.SetInt("SawSpecialQuestAnimation" + this.index, 1);
            PlayerPrefs.Save();
        }
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("SpecialQuestPopup", null);
    }

    void OnEscape()
    {
        Scene.ClosePopup("SpecialQuestPopup", null);
    }
}
