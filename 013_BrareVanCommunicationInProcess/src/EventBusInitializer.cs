/*
 * Starts every registered queue processor and gives each one a cancellation token linked to the
 * caller's token, so either the caller or disposal stops them. A lock around the null check means
 * only one Start on an instance can succeed, and any later call throws. Disposal cancels the
 * linked source, then disposes it.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Queue;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BrareVan.Communication.InProcess;

internal sealed partial class EventBusInitializer : IEventBusInitializer, IDisposable
{
    private static readonly object _lock = new();

    private readonly IEnumerable<IQueueProcessor> _queueProcessors;
    private readonly ILogger<EventBusInitializer> _logger;
    private CancellationTokenSource? _cancellation;

    public EventBusInitializer(IEnumerable<IQueueProcessor> queueProcessors, ILogger<EventBusInitializer> logger)
    {
        _queueProcessors = queueProcessors;
        _logger = logger;
    }

    public void Start(in CancellationToken ct)
    {
        lock (_lock)
        {
            if (_cancellation is not null)
            {
                throw new InvalidOperationException("EventBus initializer can only be started once.");
            }

            // The check and this assignment happen in one locked step, while the processors are
            // started outside the lock.
            _cancellation = CancellationTokenSource.CreateLinkedTokenSource(ct);
        }

        foreach (var queueProcessor in _queueProcessors)
        {
            LogInitializingProcessor(queueProcessor.GetType().Name);
            queueProcessor.Start(_cancellation.Token);
        }

        LogProcessingInitialized();
    }

    public void Dispose()
    {
        // Cancel runs before Dispose so that running processors see the cancellation. If Start
        // never ran, both calls are skipped.
        _cancellation?.Cancel();
        _cancellation?.Dispose();
    }

    [LoggerMessage(LogLevel.Debug, "Initializing processor '{Name}'")]
    private partial void LogInitializingProcessor(string name);

    [LoggerMessage(LogLevel.Information, "Event bus processing initialized.")]
    private partial void LogProcessingInitialized();
}
