/// <summary>
/// Game modes, with ART as the default value 0.
/// </summary>
public enum GAME_MODE
{
    ART = 0,
    CLASSIC,
    SPIN,
    MIRROR,
    SPECIAL_QUEST,
}
