/*
 * Result of an app request, giving its RequestID and the To strings.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }
}
