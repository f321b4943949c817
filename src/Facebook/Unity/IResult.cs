/*
 * Common shape of every result: error text, a dictionary form, the raw string and a cancellation
 * flag.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }
}
