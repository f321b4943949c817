/// <summary>
/// Level goal kinds: moves, orders, removal, or timed play.
/// </summary>
public enum LevelType
{
    MOVES,
    ORDERS,
    REMOVE,
    TIMED
}
