/*
 * Result of refreshing the access token, exposing the token it holds.
 */
namespace Facebook.Unity
{
    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
