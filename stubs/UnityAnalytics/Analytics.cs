// Stand-in for Unity Analytics (UnityEngine.Analytics): plain; records the custom events sent.
namespace UnityEngine.Analytics
{
    using System.Collections.Generic;

    public static class Analytics
    {
        public static readonly List<string> events = new List<string>();   // names of the events sent, in order

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!string.IsNullOrEmpty(customEventName)) events.Add(customEventName);
        }
    }
}
