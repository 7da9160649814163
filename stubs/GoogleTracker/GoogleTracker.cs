// Stand-in for the web analytics service behind IGoogleTracker: it keeps the events it is sent in memory instead of sending them.
using System.Collections.Concurrent;
using Library.Infrastructure;

namespace Library.Analytics.Google;

public class GoogleTracker : IGoogleTracker
{
    /// <summary>
    /// Every event sent, in order: category, action, label and value.
    /// </summary>
    public ConcurrentQueue<(string Category, string Action, string Label, string Value)> Events { get; } = new();

    public Task<TryResult> SendEventAsync(Enum analyticsType, string label = null, string value = null)
    {
        SendEvent(analyticsType, label, value);
        return Task.FromResult(TryResult.Success);
    }

    /// <summary>
    /// The enum's type names the category and its member the action, e.g. Application/InstallUpdate.
    /// </summary>
    public void SendEvent(Enum analyticsType, string label = null, string value = null)
    {
        Events.Enqueue((analyticsType.GetType().Name, analyticsType.ToString(), label, value));
    }

    public Task<TryResult> SendEventAsync(string category, string action, string label = null, string value = null)
    {
        Events.Enqueue((category, action, label, value));
        return Task.FromResult(TryResult.Success);
    }
}
