/// <summary>
/// Role of a placed cell; BoxWidgetHandler sets its alpha, sprite and extras from this.
/// </summary>
public enum BlockType
{
    NORMAL = 0,
    HINT,
    SHADOW,
    INIT,
}
