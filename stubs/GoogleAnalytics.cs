// Stand-in for the Google Analytics plugin: EventHitBuilder and a sink, GoogleAnalyticsV4, that prints each
// hit.
using UnityEngine;

public class EventHitBuilder
{
    public string Category { get; private set; }
    public string Action { get; private set; }
    public string Label { get; private set; }
    public long? Value { get; private set; }

    public EventHitBuilder SetEventCategory(string category) { Category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { Action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { Label = label; return this; }
    public EventHitBuilder SetEventValue(long value) { Value = value; return this; }

    public override string ToString() => Category + "/" + Action + "/" + Label + (Value.HasValue ? " = " + Value : string.Empty);
}

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance { get; } = new GoogleAnalyticsV4();

    public void LogEvent(EventHitBuilder builder)
    {
        // Only prints the hit in this stub; the real plugin sends it to Google Analytics.
        Debug.Log("GA " + builder);
    }
}
