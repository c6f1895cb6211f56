/// <summary>
/// Movement direction, with NONE as the default and RANDOM as a choice.
/// </summary>
public enum DIRECTION
{
    NONE = 0,
    UP,
    DOWN,
    LEFT,
    RIGHT,
    RANDOM,
}
