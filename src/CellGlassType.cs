/// <summary>
/// Glass covering of a cell: FREE or one of three glass levels.
/// </summary>
public enum CellGlassType
{
    FREE,
    GLASS_LEVEL_1,
    GLASS_LEVEL_2,
    GLASS_LEVEL_3
}
