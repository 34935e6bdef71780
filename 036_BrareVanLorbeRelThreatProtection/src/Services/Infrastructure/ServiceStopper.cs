/*
 * Stops the threat protection service when a StopThreatProtectionServiceAndWaitForStatus event is
 * handled and, only when the event asks for it, then requests an MQTT resubscription through the
 * in-process event source.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Mqtt;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure
{
    internal class ServiceStopper : IEventHandler<StopThreatProtectionServiceAndWaitForStatus>
    {
        private readonly IThreatProtectionServiceRunner _serviceRunner;
        private readonly IEventSource _events;

        public ServiceStopper(IThreatProtectionServiceRunner serviceRunner, IEventSource events)
        {
            _serviceRunner = serviceRunner;
            _events = events;
        }

        public async Task Handle(StopThreatProtectionServiceAndWaitForStatus notification, CancellationToken cancellationToken)
        {
            // Awaited first so that the resubscription request goes out only after the stop
            // completes; if StopService throws, nothing is published.
            await _serviceRunner.StopService().ConfigureAwait(false);

            if (notification.ResubscribeMqtt)
            {
                // The publish task is not awaited, so Handle can return before it finishes.
                _events.Publish(new MqttSubscriptionRequested(), cancellationToken).SafeIgnore();
            }
        }
    }
}
