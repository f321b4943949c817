/*
 * Result of an app link fetch: two URLs, a Ref value and an extras dictionary.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    public interface IAppLinkResult : IResult
    {
        string Url { get; }

        string TargetUrl { get; }

        string Ref { get; }

        IDictionary<string, object> Extras { get; }
    }
}
