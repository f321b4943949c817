/// <summary>
/// Cell contents: empty, four nectar kinds, locked, help, and twelve PIPLINE states in 30 and 60
/// groups lettered A to F.
/// </summary>
public enum CellStateType
{
    EMPTY,
    NECTAR,
    NECTAR_RED,
    NECTAR_DARK,
    NECTAR_WHITE,
    LOCKED,
    HELP,
    PIPLINE30A,
    PIPLINE30B,
    PIPLINE30C,
    PIPLINE30D,
    PIPLINE30E,
    PIPLINE30F,
    PIPLINE60A,
    PIPLINE60B,
    PIPLINE60C,
    PIPLINE60D,
    PIPLINE60E,
    PIPLINE60F
}
