/*
 * Platforms the SDK can run on, with explicit values starting at Unknown zero.
 */
namespace Facebook.Unity
{
    public enum FacebookUnityPlatform
    {
        Unknown = 0,
        Android = 1,
        IOS = 2,
        WebGL = 3,
        WebPlayer = 4
    }
}
