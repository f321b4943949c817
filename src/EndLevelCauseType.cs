/// <summary>
/// Causes that end a level when moves or time run out.
/// </summary>
public enum EndLevelCauseType
{
    NO_MORE_MOVES_AND_NO_STARS,
    NO_MORE_MOVES_AND_HONECOMB_DIRTY,
    NO_MORE_TIME_AND_NO_STARS,
    NO_MORE_MOVES_AND_NO_ORDERS_CHECK
}
