/*
 * On each user status change, requests a dedicated IP server list refresh and then a UI refresh.
 */
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

public class UserDedicatedIPDataSynchronizer(IEventFacade eventFacade, ILogger<UserDedicatedIPDataSynchronizer> logger)
    : IOnUserStatusChange
{
    public async Task OnUserStatusChanged(User notification, CancellationToken ct)
    {
        logger.LogDebug("Starting dedicated IP data update due to user status change");
        // Awaited first, so the UI refresh request is raised only after the server list publish
        // completes; the UI request itself is not awaited.
        await eventFacade.PublishAsync(new DedicatedIpServerListUpdateRequested(), ct).ConfigureAwait(false);
        eventFacade.PublishAndForget(new DedicatedIpUiUpdateRequested(), ct);
    }
}
