// Stand-in for Unity Analytics (UnityEngine.Analytics): prints each custom event with its parameters and
// keeps it for reading.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static List<(string Name, Dictionary<string, object> Parameters)> Events { get; } = new List<(string, Dictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parameters = new Dictionary<string, object>(eventData);
            Events.Add((customEventName, parameters));
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}
