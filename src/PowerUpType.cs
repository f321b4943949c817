/// <summary>
/// The five power-up kinds.
/// </summary>
public enum PowerUpType
{
    MOVES,
    TIME,
    CELL,
    MULTICOLOR,
    BOMB
}
