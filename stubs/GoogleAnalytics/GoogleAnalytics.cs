// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4, EventHitBuilder): hits are built and dropped
// (no analytics service here).
public class GoogleAnalyticsV4
{
    /// <summary>
    /// Never null here, unlike the plugin, where it is set only once its component wakes.
    /// </summary>
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(EventHitBuilder builder)
    {
    }
}

public class EventHitBuilder
{
    public string EventCategory { get; private set; }
    public string EventAction { get; private set; }
    public string EventLabel { get; private set; }
    public long EventValue { get; private set; }

    public EventHitBuilder SetEventCategory(string category)
    {
        EventCategory = category;
        return this;
    }

    public EventHitBuilder SetEventAction(string action)
    {
        EventAction = action;
        return this;
    }

    public EventHitBuilder SetEventLabel(string label)
    {
        EventLabel = label;
        return this;
    }

    public EventHitBuilder SetEventValue(long value)
    {
        EventValue = value;
        return this;
    }
}
