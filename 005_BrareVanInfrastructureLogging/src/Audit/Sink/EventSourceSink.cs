/*
 * A Serilog sink that hands each event, together with its event source, to a publisher without
 * waiting for the result. Any failure is written to Serilog's SelfLog instead of reaching the
 * logging pipeline.
 */
using System;
using System.Threading;
using BrareVan.Communication.Pipes.PubSub;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Audit.Sink;

internal class EventSourceSink : ILogEventSink, IDisposable
{
    private readonly IEventSource _eventSource;
    private readonly IEventSourceEventPublisher _eventPublisher;
    private readonly CancellationTokenSource _cancellation = new();

    protected internal EventSourceSink(IEventSource eventSource, IEventSourceEventPublisher eventPublisher)
    {
        _eventSource = eventSource;
        _eventPublisher = eventPublisher;
    }

    public void Emit(LogEvent logEvent)
    {
        TryEmit(logEvent);
    }

    /// <summary>
    /// Async void lets Emit return at once. Exceptions therefore cannot reach the caller and must
    /// be caught here.
    /// </summary>
    private async void TryEmit(LogEvent logEvent)
    {
        try
        {
            await _eventPublisher.Publish(logEvent, _eventSource, _cancellation.Token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            SelfLog.WriteLine("Error emitting audit log event: {0}", e);
        }
    }

    public void Dispose()
    {
        try
        {
            // Cancels the token passed to every publish call, then releases it. Any errors during
            // this are swallowed.
            _cancellation.Cancel();
            _cancellation.Dispose();
        }
        catch
        {
            // Ignore disposal errors
        }
    }
}
