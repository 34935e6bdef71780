using System.Threading;

namespace BrareVan.Communication.InProcess;

public sealed record SubscriberOptions
{
    /// <summary>
    /// No context, so handlers run on the worker thread.
    /// </summary>
    public static readonly SubscriberOptions Empty = new()
    {
        SynchronizationContext = null
    };

    public SubscriberOptions()
    {
    }

    /// <summary>
    /// Gets a synchronization context to be used to handle the event.
    /// </summary>
    public SynchronizationContext? SynchronizationContext { get; init; }

    public static SubscriberOptions Default => Empty;

    /// <summary>
    /// A property, not a field: each read captures the calling thread's current context.
    /// </summary>
    public static SubscriberOptions Current => new() { SynchronizationContext = SynchronizationContext.Current };
}
