/*
 * Starts every registered queue processor once, giving each the token of a cancellation source
 * linked to the caller's token. Dispose cancels that source, so both cancelling the caller's token
 * and disposing the initializer reach all processors.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Queue;

namespace BrareVan.Communication.EventBus;

internal sealed partial class EventBusInitializer : IEventBusInitializer, IDisposable
{
    /// <summary>
    /// Static, so one lock serializes Start across all instances, while the started check itself is
    /// per instance.
    /// </summary>
    private static readonly object _lock =  new object();
    
    private readonly IEnumerable<IQueueProcessor> _queueProcessors;
    private readonly ILogger<EventBusInitializer> _logger;

    private CancellationTokenSource? _cancellation;

    public EventBusInitializer(
        IEnumerable<IQueueProcessor> queueProcessors,
        ILogger<EventBusInitializer> logger)
    {
        _queueProcessors = queueProcessors;
        _logger = logger;
    }

    public void Start(in CancellationToken ct)
    {
        // To make sure Start is called only once.
        lock (_lock)
        {
            if (_cancellation is not null)
            {
                throw new InvalidOperationException("EventBus initializer can only be started once.");
            }
            _cancellation = CancellationTokenSource.CreateLinkedTokenSource(ct);
        }

        foreach (var processor in _queueProcessors)
        {
            LogInitializingProcessor(processor.GetType().Name);
            // Processors are started outside the lock; _cancellation is already set by then, so a
            // second Start throws instead of starting them again.
            processor.Start(_cancellation.Token);
        }

        LogProcessingInitialized();
    }

    public void Dispose()
    {
        // Before Start, _cancellation is null and Dispose does nothing.
        _cancellation?.Cancel();
        _cancellation?.Dispose();
    }

    [LoggerMessage(LogLevel.Debug, "Initializing processor '{Name}'")]
    private partial void LogInitializingProcessor(string name);

    [LoggerMessage(LogLevel.Information, "Event bus processing initialized.")]
    private partial void LogProcessingInitialized();
}
