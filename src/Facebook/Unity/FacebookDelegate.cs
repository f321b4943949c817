/*
 * Callback delegates for initialization, Unity visibility changes, and typed results constrained
 * to IResult.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
