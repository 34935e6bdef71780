/*
 * Publishes a user-journey record for each Serilog event, named by the injected formatter's output
 * for that event. Emit starts TryEmit without awaiting it, so publishing may finish after Emit
 * returns, and errors are reported to SelfLog.
 */
using BrareVan.Communication.Ipc.Discovery.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using BrareVan.Infrastructure.Logging.Extensions;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;
using Serilog.Formatting;

namespace BrareVan.Infrastructure.Logging.Audit.Sink;

internal class UserJourneyEventSink : ILogEventSink
{
    private readonly IPublisher _publisher;
    private readonly ITextFormatter _formatter;

    public UserJourneyEventSink(
        IPublisher publisher,
        ITextFormatter formatter)
    {
        _publisher = publisher;
        _formatter = formatter;
    }

    public void Emit(LogEvent logEvent)
    {
        TryEmit(logEvent);
    }

    private async void TryEmit(LogEvent logEvent)
    {
        try
        {
            // Only the timestamp and formatted text are carried over; the event's level,
            // properties and exception are dropped.
            var userJourneyLog =
                new UserJourneyInteractionGenerated { Timestamp = logEvent.Timestamp, EventName = _formatter.GetFormattedString(logEvent) };
            await _publisher.Publish(userJourneyLog, "").ConfigureAwait(false);
        }
        catch (Exception e)
        {
            SelfLog.WriteLine("Error emitting audit log event", e);
        }
    }
}
