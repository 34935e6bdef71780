/*
 * Handles each DeepLinkCalled event by running a thread-pool task that waits for the app-ready
 * gate, then wraps the event's URI in a DeepLink and passes it to the processor. The returned task
 * finishes only after processing ends.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using LorbeRel.Core.Messages.DeepLink;

namespace BrareVan.LorbeRel.Shell.DeepLinks;

internal class DeepLinkProcessingInitiator : IEventHandler<DeepLinkCalled>
{
    private readonly DeepLinkProcessor _deepLinkProcessor;
    private readonly IAppReadyWaiter _appReadyWaiter;

    public DeepLinkProcessingInitiator(DeepLinkProcessor deepLinkProcessor, IAppReadyWaiter appReadyWaiter)
    {
        _deepLinkProcessor = deepLinkProcessor;
        _appReadyWaiter = appReadyWaiter;
    }

    public Task Handle(DeepLinkCalled notification, CancellationToken ct)
    {
        // Task.Run keeps the gate's blocking wait off the event publisher's thread. If ct is
        // already canceled, the work never starts.
        return Task.Run(async () =>
        {
            await _appReadyWaiter.Wait().ConfigureAwait(false);
            await _deepLinkProcessor.Process(new DeepLink(notification.DeepLinkUri), ct);
        }, ct);
    }
}
