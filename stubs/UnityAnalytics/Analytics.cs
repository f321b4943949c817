// Stand-in for Unity Analytics (UnityEngine.Analytics): plain; records the custom events sent.
namespace UnityEngine.Analytics
{
    using System.Collections.Generic;

    public enum AnalyticsResult { Ok, InvalidData }

    public static class Analytics
    {
        public static readonly List<string> events = new List<string>();   // names of the events sent, in order

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            events.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
