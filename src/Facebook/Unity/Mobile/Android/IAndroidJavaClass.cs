/*
 * Static-call interface over an Android Java class, with a typed overload that returns a value and
 * a void overload that takes arguments.
 */
namespace Facebook.Unity.Mobile.Android
{
    /// <summary>
    /// Wrapper around AndroidJavaClass
    /// </summary>
    internal interface IAndroidJavaClass
    {
        T CallStatic<T>(string methodName);

        void CallStatic(string methodName, params object[] args);
    }
}
