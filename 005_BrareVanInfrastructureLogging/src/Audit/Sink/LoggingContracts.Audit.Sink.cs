/*
 * Turns a Serilog event into a UserJourneyInteractionGenerated and publishes it on the given event
 * source.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Audit.Sink;

internal class UserJourneyEventPublisher : IEventSourceEventPublisher
{
    public Task Publish(LogEvent logEvent, IEventSource eventSource, CancellationToken ct)
    {
        // The name is used only if the property is a scalar holding a string; any other shape
        // yields null.
        var eventName = logEvent.Properties.TryGetValue("UserJourneyEventName", out var nameValue) ? (nameValue as ScalarValue)?.Value as string : null;   
        var userJourneyEvent = new UserJourneyInteractionGenerated
        {
            Timestamp = logEvent.Timestamp,
            EventName = eventName ?? logEvent.ToString()
        };
        
        // The publish task is returned unawaited, so the caller observes its completion or
        // failure.
        return eventSource.Publish(userJourneyEvent, ct);
    }
}
