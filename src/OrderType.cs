/// <summary>
/// Order targets: nectar cells by colour, nectar lines by colour, or a mixed line.
/// </summary>
public enum OrderType
{
    NECTAR_CELL,
    RED_NECTAR_CELL,
    DARK_NECTAR_CELL,
    STRONG_NECTAR_CELL,
    MIXED_LINE,
    NECTAR_LINE,
    RED_NECTAR_LINE,
    DARK_NECTAR_LINE,
    STRONG_NECTAR_LINE
}
