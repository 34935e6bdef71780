/*
 * Forwards each UpdateWebProtectionStatistics event received on the event target to the statistics
 * provider, which sends the current web-protection statistics. The subscription starts in the
 * constructor and ends in Dispose, so instances need disposing.
 */
using BrareVan.Communication.Pipes.PubSub;
using System;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Interfaces.WebMonitor;

namespace ThreatProtectionService.Domain.Handlers;

public class WebProtectionStatisticsHandler : IDisposable
{
    private readonly IWebProtectionStatisticsProvider _webProtectionStatisticsProvider;
    private readonly IEventTarget _eventTarget;

    public WebProtectionStatisticsHandler(
        IWebProtectionStatisticsProvider webProtectionStatisticsProvider,
        IEventTarget eventTarget)
    {
        _webProtectionStatisticsProvider = webProtectionStatisticsProvider;
        _eventTarget = eventTarget;

        _eventTarget.Subscribe<UpdateWebProtectionStatistics>(UpdateStatistics);
    }

    public async Task UpdateStatistics(UpdateWebProtectionStatistics message)
    {
        // The send cannot be cancelled, because no token reaches this handler with the message.
        await _webProtectionStatisticsProvider.SendWebProtectionStatistics(CancellationToken.None);
    }

    public void Dispose()
    {
        _eventTarget.Unsubscribe<UpdateWebProtectionStatistics>(UpdateStatistics);
    }
}
