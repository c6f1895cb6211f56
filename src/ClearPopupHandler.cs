using SeltaVex;
using UnityEngine;

/// <summary>
/// Shown after a level is cleared. The param must be object[]{ GAME_MODE, bool isFirstClear }.
/// Each button leaves its name in closeMessage and closes with true; PlaySceneHandler then goes on.
/// </summary>
public class ClearPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public tk2dTextMesh title;
    public GameObject star;
    public GameObject btnNext;
    public GameObject btnLevel;
    public GameObject btnPixelArt;

    /// <summary>
    /// "Next", "Level", "PixelArt" or "Main"; empty until a button is pressed.
    /// </summary>
    public static string closeMessage = string.Empty;

    private GAME_MODE gameMode;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        object[] args = (object[])param;
        this.gameMode = (GAME_MODE)args[0];
        bool isFirstClear = (bool)args[1];
        closeMessage = string.Empty;

        Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
        if (string.IsNullOrEmpty(level.artName))
            this.title.text = string.Format("Level {0} Clear!", level.num + 1);
        else
            this.title.text = level.artName;

        // The star pops in only the first time the level is cleared.
        this.star.SetActive(isFirstClear);
        if (isFirstClear)
            this.star.Popup(0.5f);

        // A quest level goes back to the quest, through the main menu only.
        bool quest = this.gameMode == GAME_MODE.SPECIAL_QUEST;
        this.btnNext.SetActive(!quest);
        this.btnLevel.SetActive(!quest);
        this.btnPixelArt.SetActive(!quest);
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
    }

    void OnClickNext()
    {
        Close("Next");
    }

    void OnClickLevel()
    {
        Close("Level");
    }

    void OnClickPixelArt()
    {
        Close("PixelArt");
    }

    void OnClickMain()
    {
        Close("Main");
    }

    void OnEscape()
    {
        Close(this.gameMode == GAME_MODE.SPECIAL_QUEST ? "Main" : "Level");
    }

    void Close(string message)
    {
        BMSoundHelper.Play("se_btnclick");
        closeMessage = message;
        Scene.ClosePopup("ClearPopup", true);
    }
}
