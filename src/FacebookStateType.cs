/// <summary>
/// Facebook login states, with the same members as CloudStateType.
/// </summary>
public enum FacebookStateType
{
    LOGGED_OUT,
    LOGGING,
    LOGGED_IN
}
