/// <summary>
/// Nectar varieties: common, red, dark and strong.
/// </summary>
public enum NectarType
{
    COMMON,
    RED,
    DARK,
    STRONG
}
